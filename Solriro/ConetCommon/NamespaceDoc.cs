namespace ConetCommon
{
    /// <summary>
    /// Conet共通. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}

namespace ConetCommon.Translate
{
    /// <summary>
    /// 翻訳. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}

namespace ConetCommon.Models
{
    /// <summary>
    /// Conet共通モデル. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}
