namespace MiraDor.Interfaces
{
    /// <summary>
    /// The app's page navigation, keyed by the page names configured in App.
    /// </summary>
    public interface IAppNavigationService
    {
        string CurrentPageKey { get; }

        void NavigateTo(string pageKey);

        void NavigateTo(string pageKey, object parameter);

        void GoBack();

        void GoBack(int steps);

        void GoBack(string pageKey);
    }
}
