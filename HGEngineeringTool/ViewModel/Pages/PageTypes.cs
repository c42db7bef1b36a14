/*
 * Lists three pages as ints; Setting and Infomation implicitly take 1 and 2.
 */
namespace HGEngineeringTool.ViewModel.Pages
{
    public enum PageTypes : int
    {
        Monitor = 0,
       
        Setting,
       
        Infomation,
    }
}
