/*
 * Turns messages into byte arrays for sending and back again, with the first byte naming the
 * message type. The avatar message carries an avatar description's bytes after that leading
 * footprint byte.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Net;

namespace XnaGame.Engine
{
    public abstract class NetworkMessage
    {
        /// <summary>
        /// Set to 1 by the avatar message, and overwritten from byte 0 when reading.
        /// </summary>
        public byte MessageFootPrint = 0;
        public virtual byte[] ToByteArray()
        {
            return null;
        }

        public virtual void FromByteArray(byte[] stream)
        {

        }
    }

    public class NetworkAvatarMessage : NetworkMessage
    {
        public AvatarDescription Description; // Section 1

        public NetworkAvatarMessage() : base()
        {
            MessageFootPrint = 1;
        }

        public override byte[] ToByteArray()
        {
            // One footprint byte is followed by the description, so a 3-byte description gives [1,
            // d0, d1, d2].
            byte[] localDat = new byte[Description.Description.Length + 1]; // add one cause we want a footprint
            Description.Description.CopyTo(localDat, 1);

            localDat[0] = this.MessageFootPrint;

            return localDat;
        }

        public override void FromByteArray(byte[] stream)
        {
            // An empty or null stream is rejected, while a 1-byte stream yields an empty
            // description array.
            if (stream == null || stream.Length < 1)
                throw new ArgumentException("Message data is empty.", "stream");

            byte[] localDat = new byte[stream.Length - 1];
            MessageFootPrint = stream[0];

            for (int i = 1; i < stream.Length; i++)
            {
                localDat[i - 1] = stream[i];
            }

            Description = new AvatarDescription(localDat);
        }
    }
}
