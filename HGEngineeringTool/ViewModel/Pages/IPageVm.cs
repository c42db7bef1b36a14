/*
 * Pages implement this to be told when they are entered and exited; ExitPage returns a bool.
 */
namespace HGEngineeringTool.ViewModel.Pages
{
    public interface IPageVm
    {
        void EnterPage();

        bool ExitPage();
    }
}
