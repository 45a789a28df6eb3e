namespace BelmeZa
{
    /// <summary>
    /// Contract to define a virtual scroll list component
    /// </summary>
    public interface IVirtualScrollListComponent
    {
        /// <summary>
        /// Config interface hold property that the class could need to get intiliaze with the right data
        /// </summary>
        void Init(IVirtualScrollListConfig aConfig);
    }
}
