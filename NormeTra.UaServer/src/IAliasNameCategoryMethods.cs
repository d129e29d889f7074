using NormeTra.UaBase;

namespace NormeTra.UaServer
{
    /// <summary>
    /// Describes an interface for AliasNameCategory methods. 
    /// </summary>
    public interface IAliasNameCategoryMethods  
    {
        /// <summary>
        /// Searches AliasNameCategories and its AliasNames for AliasName search pattern.
        /// </summary>
        StatusCode FindAlias(RequestContext context, AliasNameCategoryModel model, string AliasNameSearchPattern, NodeId ReferenceTypeFilter, out AliasNameDataType[] AliasNodeList);
    }
}
