/*
 * Cycles the scene through three backgrounds in a fixed order (Doom to Tree, Tree to City, City to
 * Doom) by staging a timed portal sequence. PortalToWorld takes two plasma sprites and the three
 * backgrounds from GameObjects, detaches them and resets them. It then picks the branch for
 * CurrentScape and queues action chains on the plasma sprites, the destination portal, NukeSprite
 * and the outgoing background. It writes the shared fields PortalTimer, OldBackGround,
 * CurrentBackGround, CurrentPortal and CurrentScape. The portal's chain calls RunToPortal and
 * later PortalExit. The timings below treat the RunAction calls on one object as running one after
 * another, with IntervalAction as a wait.
 */
using System;
using XnaGame;
using XnaGame.Renderables;
using XnaGame.Actions;
using XnaGame.Utillities;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;


namespace ShatterGame {
    public partial class ShatterGame : XnaGame.XnaGame {
        /// <summary>
        /// The method returns nothing and works only through side effects on the scene graph and
        /// shared fields. The explicit casts throw InvalidCastException if an entry under one of
        /// these keys holds another type.
        /// </summary>
        public void PortalToWorld() {
            // Six seconds is a little longer than the 5.45 s at which the portal chain below
            // reaches its PortalExit callback.
            PortalTimer = TimeSpan.FromSeconds(6);
            //get objects
            var plasma = (SpriteObject)GameObjects["Plasma"];
            var plasma2 = (SpriteObject)GameObjects["Plasma2"];
            var tb = (TreeBack)GameObjects["TreeBack"];
            var cb = (CityBack)GameObjects["CityBack"];
            var db = (DoomBack)GameObjects["DoomBack"];

            // The plasmas are detached here and re-added to SceneRoot at once below, so they end
            // up as children of SceneRoot whatever their parent was before.
            plasma.RemoveFromParent();
            plasma2.RemoveFromParent();

            //reset pivots
            tb.Pivot = new Vector3(0, 0, 0);
            cb.Pivot = new Vector3(0, 0, 0);
            db.Pivot = new Vector3(0, 0, 0);

            //reset scales
            tb.Scale = new Vector3(1, 1, 1);
            cb.Scale = new Vector3(1, 1, 1);
            db.Scale = new Vector3(1, 1, 1);

            SceneRoot.AddChild(plasma);
            SceneRoot.AddChild(plasma2);
            // All three backgrounds are detached; each branch re-adds only the incoming and
            // outgoing ones, so the third stays out of the scene.
            tb.RemoveFromParent();
            cb.RemoveFromParent();
            db.RemoveFromParent();
            // This stops any chain still queued from an earlier transition, such as a pending
            // KillAction, before the backgrounds are set up again.
            tb.KillAllActions();
            cb.KillAllActions();
            db.KillAllActions();

            // The portal_buildup cue is fetched from the sound bank and played at the start of
            // every transition, whichever branch follows.
            Cue cue = ShatterGame.GameSoundBank.GetCue("portal_buildup");
            cue.Play();

            // The three branches differ only in which background and portal they use and in the
            // outgoing fade time. If CurrentScape holds none of the three values, only the shared
            // setup above runs.
            if (CurrentScape == Scape.Doom) {
                //return to tree
                tb.SetPositions();
                // SetPositions runs on the incoming background before it is attached. Old and
                // Current record the outgoing and incoming backgrounds, and CurrentPortal records
                // the portal this branch animates.
                OldBackGround = db;
                CurrentBackGround = tb;
                CurrentPortal = TreeScapePortal;
                //add objects

                SceneRoot.AddChild(tb);
                // The incoming background is added before the outgoing one.
                SceneRoot.AddChild(db);
                //set positions

                tb.Position = new Vector3(0, 0, DepthBackGround);
                db.Position += new Vector3(0, 0, 300);
                //reset color/visibility
                tb.Color = Color.White;
                tb.Visible = true;

                // NukeSprite and both plasmas are shared by all branches, so their leftover chains
                // are cleared before the new ones are queued.
                NukeSprite.KillAllActions();
                plasma.KillAllActions();
                plasma2.KillAllActions();

                NukeSprite.Visible = false;
                NukeSprite.Color = Color.White;

                plasma.Visible = true;
                // plasma2 starts hidden, and its first queued cycle shrinks it while it is
                // invisible. It only appears at the VisibleAction that ends that cycle, about 1.0
                // s in (0.3 s offset plus a 0.702 s cycle).
                plasma2.Visible = false;
                plasma.Color = Color.White;
                plasma2.Color = Color.White;

                plasma.Scale = new Vector3(1, 1, 1);
                plasma2.Scale = new Vector3(1, 1, 1);

                // The X value is 960 - 1000 - SceneRoot.Position.X, so it follows the scene root's
                // offset. For example, with SceneRoot at X = 200 it gives -240. The same
                // expression places the portal and the outgoing background's pivot.
                plasma.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -500, -2010);
                plasma2.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -600, -2010);


                // This 0.3 s wait offsets plasma2's cycles from plasma's, so the two sprites
                // alternate.
                plasma2.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));

                // Each pass lasts about 0.702 s (0.4 + 0.001 + 0.001 + 0.3), so four passes take
                // about 2.81 s. That roughly matches the 2.8 s wait before the portal and
                // NukeSprite appear.
                for (int i = 0; i < 4; i++) {
                    // While the sprite shrinks to 0.001 and fades to transparent over 0.4 s, it
                    // also turns by 4π, which is two full turns.
                    plasma.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)),
                         ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)),
                         RotateBy.Create(MathHelper.Pi * 4, TimeSpan.FromSeconds(.4))));
                    plasma.RunAction(VisibleAction.Create(false));
                    // After the sprite is hidden, its color and scale are restored in 0.001 s, so
                    // the next pass starts again from full size and opacity.
                    plasma.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.001)));
                    plasma.RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.001)));
                    plasma.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
                    plasma.RunAction(VisibleAction.Create(true));

                    plasma2.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)),
                            ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)),
                            RotateBy.Create(MathHelper.Pi * 4, TimeSpan.FromSeconds(.4))));
                    plasma2.RunAction(VisibleAction.Create(false));
                    plasma2.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.001)));
                    plasma2.RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.001)));
                    plasma2.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
                    plasma2.RunAction(VisibleAction.Create(true));
                }

                //add portal to world
                TreeScapePortal.RemoveFromParent();
                SceneRoot.AddChild(TreeScapePortal);
                TreeScapePortal.KillAllActions();

                // The portal is reset to 0.7 scale, white and hidden, because an earlier run
                // leaves it shrunk to 0.001 and invisible. Its Z of -2005 differs by 5 from the
                // plasmas' -2010.
                TreeScapePortal.Scale = new Vector3(.7f, .7f, .7f);
                TreeScapePortal.Color = Color.White;
                TreeScapePortal.Visible = false;
                TreeScapePortal.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -600, -2005);
                // Portal timeline: it appears at 2.8 s, plays the close sound at 4.05 s, shrinks
                // until 4.45 s, is hidden, and calls PortalExit at 5.45 s before the KillAction
                // runs.
                TreeScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(2.8)));
                TreeScapePortal.RunAction(VisibleAction.Create(true));
                // RunToPortal is called right as the portal becomes visible, at about 2.8 s.
                TreeScapePortal.RunAction(CallBackAction.Create(RunToPortal));
                //action
                TreeScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1.25)));
                TreeScapePortal.RunAction(SoundAction.Create(PortalCloseSound));
                TreeScapePortal.RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)));
                TreeScapePortal.RunAction(VisibleAction.Create(false));
                TreeScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1)));
                // PortalExit runs after the 1 s wait that follows the hide, at about 5.45 s, which
                // is inside the 6 s PortalTimer.
                TreeScapePortal.RunAction(CallBackAction.Create(PortalExit));
                TreeScapePortal.RunAction(KillAction.Create());
                //big ass explosions
                NukeSprite.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(2.8)));
                NukeSprite.RunAction(VisibleAction.Create(true));
                NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)));
                NukeSprite.RunAction(VisibleAction.Create(false));
                NukeSprite.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.0001)));
                NukeSprite.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(3.2)));
                NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)));
                NukeSprite.RunAction(VisibleAction.Create(false));

                //destroy the other scape
                db.KillAllActions();
                // The outgoing background waits 4.5 s, so its zoom starts at about the time the
                // portal has finished shrinking (4.45 s).
                db.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(4.5)));
                // Unlike the queued actions, the pivot and the position shift apply at once when
                // this line runs. Position moves by the same offset as the pivot.
                db.Pivot = new Vector3(960 - SceneRoot.Position.X - 1000, -540, 0);
                db.Position += db.Pivot;
                var scaleUp = ScaleTo.Create(new Vector3(5, 5, 1), TimeSpan.FromSeconds(2.5));
                var fadeOut = ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(2.5));
                // The outgoing Doom background grows to 5x and fades over 2.5 s at the same time,
                // which ends at about 7.0 s, and is then killed.
                db.RunAction(MultiAction.Create(scaleUp, fadeOut));
                db.RunAction(KillAction.Create());

                //change scapes
                CurrentScape = Scape.Tree;
            } else if (CurrentScape == Scape.Tree) {
                //go to city
                cb.SetPositions();
                OldBackGround = tb;
                CurrentBackGround = cb;
                CurrentPortal = CityScapePortal;
                //add objects
                SceneRoot.AddChild(cb);
                // Here the outgoing background is tb. It stays attached so that it can play its
                // zoom-and-fade before its KillAction.
                SceneRoot.AddChild(tb);
                //set positions

                cb.Position = new Vector3(0, 0, DepthBackGround);
                tb.Position += new Vector3(0, 0, 300);
                //reset color/visibility
                cb.Color = Color.White;
                cb.Visible = true;

                NukeSprite.KillAllActions();
                plasma.KillAllActions();
                plasma2.KillAllActions();

                NukeSprite.Visible = false;
                NukeSprite.Color = Color.White;

                plasma.Visible = true;
                plasma2.Visible = false;
                plasma.Color = Color.White;
                plasma2.Color = Color.White;

                plasma.Scale = new Vector3(1, 1, 1);
                plasma2.Scale = new Vector3(1, 1, 1);

                plasma.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -500, -2010);
                plasma2.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -600, -2010);


                plasma2.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));

                // The pulse timings match the Doom branch: four passes of about 0.702 s each, with
                // plasma2 starting 0.3 s later.
                for (int i = 0; i < 4; i++) {
                    plasma.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)),
                         ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)),
                         RotateBy.Create(MathHelper.Pi * 4, TimeSpan.FromSeconds(.4))));
                    plasma.RunAction(VisibleAction.Create(false));
                    plasma.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.001)));
                    plasma.RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.001)));
                    plasma.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
                    plasma.RunAction(VisibleAction.Create(true));

                    plasma2.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)),
                            ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)),
                            RotateBy.Create(MathHelper.Pi * 4, TimeSpan.FromSeconds(.4))));
                    plasma2.RunAction(VisibleAction.Create(false));
                    plasma2.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.001)));
                    plasma2.RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.001)));
                    plasma2.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
                    plasma2.RunAction(VisibleAction.Create(true));
                }

                //add portal to world
                CityScapePortal.RemoveFromParent();
                SceneRoot.AddChild(CityScapePortal);
                CityScapePortal.KillAllActions();

                CityScapePortal.Scale = new Vector3(.7f, .7f, .7f);
                CityScapePortal.Color = Color.White;
                CityScapePortal.Visible = false;
                // CityScapePortal uses the same position expression and timeline as the other
                // portals, so RunToPortal and PortalExit fire at 2.8 s and 5.45 s.
                CityScapePortal.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -600, -2005);
                CityScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(2.8)));
                CityScapePortal.RunAction(VisibleAction.Create(true));
                CityScapePortal.RunAction(CallBackAction.Create(RunToPortal));
                //action
                CityScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1.25)));
                CityScapePortal.RunAction(SoundAction.Create(PortalCloseSound));
                CityScapePortal.RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)));
                CityScapePortal.RunAction(VisibleAction.Create(false));
                CityScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1)));
                CityScapePortal.RunAction(CallBackAction.Create(PortalExit));
                CityScapePortal.RunAction(KillAction.Create());
                //big ass explosions
                NukeSprite.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(2.8)));
                NukeSprite.RunAction(VisibleAction.Create(true));
                NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)));
                NukeSprite.RunAction(VisibleAction.Create(false));
                NukeSprite.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.0001)));
                NukeSprite.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(3.2)));
                NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)));
                NukeSprite.RunAction(VisibleAction.Create(false));

                //destroy the other scape
                tb.KillAllActions();
                tb.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(4.5)));
                tb.Pivot = new Vector3(960 - SceneRoot.Position.X - 1000, -540, 0);
                tb.Position += tb.Pivot;
                var scaleUp = ScaleTo.Create(new Vector3(5, 5, 1), TimeSpan.FromSeconds(2.5));
                // In this branch the fade lasts 1.5 s while the scale-up still lasts 2.5 s. The
                // tree background is fully transparent a second before the zoom ends.
                var fadeOut = ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(1.5));
                tb.RunAction(MultiAction.Create(scaleUp, fadeOut));
                tb.RunAction(KillAction.Create());

                //change scapes
                CurrentScape = Scape.City;
            } else if (CurrentScape == Scape.City) {
                //go to doom
                db.SetPositions();
                OldBackGround = cb;
                CurrentBackGround = db;
                CurrentPortal = DoomScapePortal;
                //add objects
                SceneRoot.AddChild(db);
                // cb is the outgoing background here and is re-attached for its zoom-and-fade. tb
                // stays detached after the shared setup.
                SceneRoot.AddChild(cb);
                //set positions

                db.Position = new Vector3(0, 0, DepthBackGround);
                cb.Position += new Vector3(0, 0, 300);
                //reset color/visibility
                db.Color = Color.White;
                db.Visible = true;


                NukeSprite.KillAllActions();
                plasma.KillAllActions();
                plasma2.KillAllActions();

                NukeSprite.Visible = false;
                NukeSprite.Color = Color.White;

                plasma.Visible = true;
                plasma2.Visible = false;
                plasma.Color = Color.White;
                plasma2.Color = Color.White;

                plasma.Scale = new Vector3(1, 1, 1);
                plasma2.Scale = new Vector3(1, 1, 1);

                plasma.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -500, -2010);
                plasma2.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -600, -2010);


                plasma2.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));

                for (int i = 0; i < 4; i++) {
                    plasma.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)),
                         ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)),
                         RotateBy.Create(MathHelper.Pi * 4, TimeSpan.FromSeconds(.4))));
                    plasma.RunAction(VisibleAction.Create(false));
                    plasma.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.001)));
                    plasma.RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.001)));
                    plasma.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
                    plasma.RunAction(VisibleAction.Create(true));

                    plasma2.RunAction(MultiAction.Create(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)),
                            ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)),
                            RotateBy.Create(MathHelper.Pi * 4, TimeSpan.FromSeconds(.4))));
                    plasma2.RunAction(VisibleAction.Create(false));
                    plasma2.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.001)));
                    plasma2.RunAction(ScaleTo.Create(new Vector3(1, 1, 1), TimeSpan.FromSeconds(.001)));
                    plasma2.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(.3)));
                    plasma2.RunAction(VisibleAction.Create(true));
                }

                //add portal to world
                DoomScapePortal.RemoveFromParent();
                SceneRoot.AddChild(DoomScapePortal);
                DoomScapePortal.KillAllActions();

                DoomScapePortal.Scale = new Vector3(.7f, .7f, .7f);
                DoomScapePortal.Color = Color.White;
                DoomScapePortal.Visible = false;
                DoomScapePortal.Position = new Vector3(960 - SceneRoot.Position.X - 1000, -600, -2005);
                DoomScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(2.8)));
                DoomScapePortal.RunAction(VisibleAction.Create(true));
                // DoomScapePortal calls RunToPortal once it becomes visible, at about 2.8 s. The
                // later PortalExit callback ends the transition as in the other branches.
                DoomScapePortal.RunAction(CallBackAction.Create(RunToPortal));
                //action
                DoomScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1.25)));
                DoomScapePortal.RunAction(SoundAction.Create(PortalCloseSound));
                DoomScapePortal.RunAction(ScaleTo.Create(new Vector3(.001f, .001f, 1), TimeSpan.FromSeconds(.4)));
                DoomScapePortal.RunAction(VisibleAction.Create(false));
                DoomScapePortal.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(1)));
                DoomScapePortal.RunAction(CallBackAction.Create(PortalExit));
                DoomScapePortal.RunAction(KillAction.Create());
                //big ass explosions
                NukeSprite.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(2.8)));
                NukeSprite.RunAction(VisibleAction.Create(true));
                NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)));
                NukeSprite.RunAction(VisibleAction.Create(false));
                NukeSprite.RunAction(ColorTo.Create(Color.White, TimeSpan.FromSeconds(.0001)));
                NukeSprite.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(3.2)));
                NukeSprite.RunAction(ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(.4)));
                NukeSprite.RunAction(VisibleAction.Create(false));

                //destroy the other scape
                cb.KillAllActions();
                cb.RunAction(IntervalAction.Create(TimeSpan.FromSeconds(4.5)));
                cb.Pivot = new Vector3(960 - SceneRoot.Position.X - 1000, -540, 0);
                cb.Position += cb.Pivot;
                var scaleUp = ScaleTo.Create(new Vector3(5, 5, 1), TimeSpan.FromSeconds(2.5));
                // As in the City branch, the fade takes 1.5 s against a 2.5 s scale-up. After both
                // finish, the KillAction removes cb.
                var fadeOut = ColorTo.Create(Color.TransparentWhite, TimeSpan.FromSeconds(1.5));
                cb.RunAction(MultiAction.Create(scaleUp, fadeOut));
                cb.RunAction(KillAction.Create());

                //change scapes
                CurrentScape = Scape.Doom;
            }
        }
    }
}
