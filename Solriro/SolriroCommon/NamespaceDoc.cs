namespace SolriroCommon.Types
{
    /// <summary>
    /// Solriro共通型. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}

namespace SolriroCommon.MyAttributes
{
    /// <summary>
    /// Solriro共通属性. The application imports this namespace; nothing else of it is in this part.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGenerated]
    public static class NamespaceDoc
    {
    }
}
