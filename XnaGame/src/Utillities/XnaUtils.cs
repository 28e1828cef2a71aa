/*
 * Returns every member of an enum type as boxed Enum values, read by reflection from the type's
 * public static fields, in the order reflection returns them.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace XnaGame.Utillities
{
    public class XnaUtils
    {
        public static Enum[] GetEnumValues( Type enumType )
        {
            if (enumType.BaseType == typeof(Enum))
            {
                System.Reflection.FieldInfo[] fields = enumType.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
                Enum[] enums = new Enum[fields.Length];

                for (int i = 0; i < enums.Length; i++)
                {
                    enums[i] = (Enum)fields[i].GetValue(null);
                }

                return enums;
            }

            // Any type whose base type is not Enum, such as int, ends here.
            throw new Exception("Given type is not an Enum type");
        }
    }
}
