namespace IxdeFen.Droid.CustomRenderer
{
    public class RoundedBoxViewRenderer
    {
        // The app's pages show no rounded box view: Init only keeps the renderer's registration point.
        public static void Init()
        {
        }
    }
}
