/*
 * Sets or clears the unread-count badge on the launcher icon through the ShortcutBadger library,
 * using the global Forms.Context for both calls.
 */
using ME.Leolin.Shortcutbadger;
using IxdeFen.Utils.Dependencies;
using Xamarin.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(IxdeFen.Droid.Dependencies.BadgeIconAndroid))]
namespace IxdeFen.Droid.Dependencies
{
    public class BadgeIconAndroid : IBadgeIcon
    {
        public void SetBadge(int count)
        {
            ShortcutBadger.ApplyCount(Forms.Context, count);
        }

        public void ClearBadge()
        {
            ShortcutBadger.RemoveCount(Forms.Context);
        }
    }
}
