namespace Mivalor.ViewControllers.Settings.About
{
    public class IAboutViewController
    {
        public IAboutViewController()
        {
        }
    }
}
