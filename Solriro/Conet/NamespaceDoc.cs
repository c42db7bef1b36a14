namespace Conet.Utilities.ExtensionMethods
{
    /// <summary>
    /// 拡張メソッド. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}

namespace Conet.Views
{
    /// <summary>
    /// Conetビュー. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}

namespace Conet.Extensions
{
    /// <summary>
    /// Conet拡張. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}

namespace ConetUtilityCS
{
    /// <summary>
    /// Conetユーティリティ. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}
