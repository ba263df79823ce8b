/*
 * Watches each layout update for on-screen sprites that overlap the nav bar and logs them as
 * errors. Before the base update runs, it copies the sprite collection, removes the nav bar, tray
 * and token sprites, then filters each remaining sprite and tests it for collision. The media
 * names already reported, and whether each was clickable at the time, persist across updates. As a
 * result each name is reported once, and once more if it later turns clickable.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    public class AutomationLayoutManager : LayoutManager
    {
        /// <summary>
        /// Media names already reported as under the nav bar. This set is never cleared, so a name
        /// stays reported for the life of this manager, and every sprite sharing that name is
        /// treated as reported.
        /// </summary>
        private HashSet<string> _affectedMedia;
        private ILogger _logger;
        /// <summary>
        /// Clickable state of each reported media name when it was reported or last flipped. It is
        /// kept in step with _affectedMedia, so a lookup by a name from that set always finds an
        /// entry.
        /// </summary>
        private Dictionary<string, bool> _wasClickable;

        public AutomationLayoutManager(GameObjectBase gameObjectBase, ITime time, ILogger logger)
            : base(gameObjectBase, time)
        {
            _affectedMedia = new HashSet<string>();
            _wasClickable = new Dictionary<string, bool>();
            _logger = logger;
        }

        protected override void Update()
        {
            // The check runs before base.Update, so it sees sprite positions as they stood before
            // this frame's layout pass.
            CheckNavBarOverLapping();
            base.Update();
        }

        private void CheckNavBarOverLapping()
        {
            // Working on a copied list lets the nav bar sprites be removed and the loop run
            // without changing the manager's own Sprites collection.
            var sprites = new ISprite[Sprites.Count];
            Sprites.CopyTo(sprites);
            var spriteList = sprites.ToList();
            var navBarButtonBoxSprite = spriteList.Find(k => k.MediaName == "NavBarButtonBox");
            var navBarBaseBarSprite = spriteList.Find(k => k.MediaName == "NavBarBaseBar");
            var navBarButtonBaseSprite = spriteList.Find(k => k.MediaName == "NavBarButtonBase");

                    // Find returns null for a missing name, so Remove then removes nothing unless
                    // the list holds a null entry.
                    spriteList.Remove(navBarButtonBoxSprite);
                    spriteList.Remove(navBarBaseBarSprite);
                    spriteList.Remove(navBarButtonBaseSprite);
                    spriteList.Remove(spriteList.Find(k => k.MediaName == "Tray"));
                    spriteList.Remove(spriteList.Find(k => k.MediaName == "Token"));

            foreach (ISprite sprite in spriteList)
                {
                    // A reported, visible sprite is only watched for a change in clickability from
                    // false to true. Once that change is logged the flag stays true, so it is
                    // logged only once.
                    if (_affectedMedia.Contains(sprite.MediaName) && sprite.Visible)
                    {
                        if (_wasClickable[sprite.MediaName] == false && sprite.IsClickable)
                        {
                            _wasClickable[sprite.MediaName] = true;
                            _logger.Error("The [" + sprite.GetType().Name + "], {" + sprite.MediaName + "}, is under the NavBar and is now clickable.");
                        }
                    }
                    else
                    {
                        // Children of a reported or tweening parent are skipped, so one overlap is
                        // logged against the parent rather than against every child.
                        if (sprite.ParentSprite != null && (_affectedMedia.Contains(sprite.ParentSprite.MediaName) || sprite.ParentSprite.IsValueTweening()))
                        {
                            // The parent has already been affected.
                            continue;
                        }
                        if (!sprite.Visible ||
                            sprite.MediaName == "RectangleSprite" ||
                            sprite.MediaName.Contains("NavBar") ||
                            sprite.MediaName.Contains("BoosterBit") ||
                            sprite.MediaName.Contains("ProgressDot") ||
                            sprite.MediaName.Contains("Reward") ||
                            sprite.MediaName == string.Empty)
                        {
                            continue;
                        }
                        if (sprite.IsValueTweening())
                        {
                            continue;
                        }
                        // Only a sprite at least 800 wide and at least 600 tall is skipped; for
                        // example, one of 800 by 599 is still tested.
                        if (sprite.Width >= 800.0 && sprite.Height >= 600.0)
                        {
                            // To big of a graphic to care about!
                            continue;
                        }
                        // A sprite whose origin is at or past 800 on X or 600 on Y is skipped,
                        // while one starting at negative coordinates is still tested.
                        if (sprite.X >= 800.0 || sprite.Y >= 600.0)
                        {
                            continue;
                        }
                        // Each nav bar sprite is tested only if it was found; the button base
                        // sprite is only removed from the list, never tested for collision.
                        if ((navBarButtonBoxSprite != null && navBarButtonBoxSprite.IsCollidingWith(sprite)) ||
                            (navBarBaseBarSprite != null && navBarBaseBarSprite.IsCollidingWith(sprite)))
                        {
                            // Both collections are added to together to keep them in step. The
                            // name cannot already be a key here: a reported, visible name takes
                            // the first branch, and an invisible one is filtered out above.
                            _affectedMedia.Add(sprite.MediaName);
                            _wasClickable.Add(sprite.MediaName, sprite.IsClickable);

                            string message = sprite.IsClickable ? "is clickable." : "is not clickable.";
                            // Any clickable child replaces the message about the sprite's own
                            // clickability, whatever order the children come in.
                            foreach (var child in sprite.Children)
                            {
                                if (child.IsClickable)
                                {
                                    message = "it has children that are clickable.";
                                }
                            }
                            _logger.Error("The [" + sprite.GetType().Name + "], {" + sprite.MediaName + "}, is under the NavBar and " + message);
                        }
                    }
            }
        }
    }
}
