namespace SolveRex.Services
{
    /// <summary>
    /// サービス. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}

namespace SolveRex.Models
{
    /// <summary>
    /// モデル. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}
