/*
 * Progress dialog that replaces the standard content with the progress_dialog layout and spins an
 * image endlessly. OnCreate builds the views and the animation. Show calls base.Show first,
 * because that is where the platform runs OnCreate for a new dialog, so _animation exists when
 * Start is called.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Widget;
using Android.Views.Animations;
using Android.Views;

namespace IxdeFen.Droid.Dependencies
{
    public class SolratroCustomProgressDialog : ProgressDialog
    {
        ImageView _preloaderImage;
        RotateAnimation _animation;
        LinearLayout _shapeLayout;

        public SolratroCustomProgressDialog(Context context) : base(context)
        {
        }


        public SolratroCustomProgressDialog(Context context, int theme) : base(context, theme)
        {

        }

        protected override void OnCreate(Bundle savedInstanceState) 
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.progress_dialog);

            SetInverseBackgroundForced(true);
            _shapeLayout = (LinearLayout)FindViewById(Resource.Id.shapeLayout);
            _shapeLayout.SetBackgroundResource(Resource.Drawable.shape);

            // Rotates from 0 to 360 degrees around the view's own center, given as 0.5 and 0.5
            // relative to itself.
            _animation = new RotateAnimation(0, 360, Dimension.RelativeToSelf, 0.5f, Dimension.RelativeToSelf, 0.5f);
            _animation.Interpolator = new LinearInterpolator();
            // -1 is Animation.INFINITE. With a duration of 1500, the image turns once every 1.5
            // seconds at a constant speed set by the linear interpolator.
            _animation.RepeatCount = -1;
            _animation.Duration = 1500;
            _preloaderImage = (ImageView)FindViewById(Resource.Id.preloaderImage);
            _preloaderImage.SetBackgroundResource(Resource.Drawable.ic_spinner);
            _preloaderImage.Animation = _animation;
        }

        public override void Show()
        {
            base.Show();
            _animation.Start();
        }
    }
}
