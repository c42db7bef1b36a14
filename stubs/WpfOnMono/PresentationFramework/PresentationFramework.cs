// Test-only stand-in for WPF's PresentationFramework on Mono, which has no WPF: under the tests
// there is no running WPF application, so Application.Current is null. It is never shipped: on
// Windows the real assembly is found first.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    /// <summary>The answer of a message box (the same values as WPF's).</summary>
    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }

    /// <summary>A window; none is shown under the tests.</summary>
    public class Window
    {
    }

    /// <summary>A message box; none is shown under the tests, so it is never answered.</summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption)
        {
            return MessageBoxResult.None;
        }
    }

    /// <summary>A grid row or column size, which the page view models keep for their splitters.</summary>
    public struct GridLength
    {
        public static GridLength Auto
        {
            get { return new GridLength(); }
        }
    }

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
