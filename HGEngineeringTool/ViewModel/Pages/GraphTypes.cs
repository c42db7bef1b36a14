/*
 * Lists two graph kinds, and Measured implicitly takes the value 1.
 */
namespace HGEngineeringTool.ViewModel.Pages
{
    public enum GraphTypes : int
    {
        Wave = 0,

        Measured
    }
}
