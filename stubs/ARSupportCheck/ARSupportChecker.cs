// Stand-in for the ARSupportCheck plugin's ARSupportChecker (written for this project; not the
// plugin's code). This machine is no AR device, so AR is never supported.
namespace ARSupportCheck
{
    public static class ARSupportChecker
    {
        public static bool IsSupported() { return false; }
    }
}
