/*
 * Subscribes to the data manager's events and starts its load.
 */
namespace Mivalor.Droid.ViewControllers.OnBoarding.Login
{
    public partial class LoginViewController
    {
        protected void LoadData()
        {
            // Removing before adding keeps one subscription each, so calling LoadData again does
            // not run the handlers twice.
            dataManager.OnError -= OnError;
            dataManager.OnError += OnError;
            dataManager.OnDataLoaded -= OnDataLoaded;
            dataManager.OnDataLoaded += OnDataLoaded;
            dataManager.Load();
        }
    }
}
