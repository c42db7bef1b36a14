// Test-only stand-in for WPF's PresentationFramework on Mono, which has no WPF: under the tests
// there is no running WPF application, so Application.Current is null. It is never shipped: on
// Windows the real assembly is found first.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    /// <summary>The WPF application; none runs under the tests.</summary>
    public class Application
    {
        /// <summary>The running application: none.</summary>
        public static Application Current
        {
            get { return null; }
        }
    }
}
