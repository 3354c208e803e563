/*
 * Supplies the iOS Facebook implementation, adding an IOSFacebook component when none exists.
 */
namespace Facebook {
    public class IOSFacebookLoader : global::FB.CompiledFacebookLoader {
        protected override IFacebook fb {
            get {
                return FBComponentFactory.GetComponent<IOSFacebook>(IfNotExist.AddNew);
            }
        }
    }
}
