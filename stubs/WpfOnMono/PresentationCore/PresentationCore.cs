// Test-only stand-in for WPF's PresentationCore on Mono, which has no WPF. It carries only the
// types that the device model's fields and signatures name, so that those classes load in tests.
// It is never shipped: on Windows the real assembly is found first.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    /// <summary>The visibility of an element.</summary>
    public enum Visibility : byte
    {
        Visible,
        Hidden,
        Collapsed
    }
}

namespace System.Windows.Media
{
    /// <summary>An image; nothing is drawn under Mono.</summary>
    public abstract class ImageSource
    {
    }
}
