/*
 * Two timing modes as ints, where OneShot implicitly equals 1.
 */
namespace HGEngineeringTool.ViewModel.Pages
{
    public enum TimingModes : int
    {
         Hold = 0,

         OneShot 
    }
}
