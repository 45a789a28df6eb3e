namespace BelmeZa
{
    /// <summary>
    /// The scroll list as its config and the VirtualScrollList facade see it: the list contract,
    /// initialised like every other list component.
    /// </summary>
    public interface IVirtualScrollListController : IVirtualScrollList, IVirtualScrollListComponent
    {
    }
}
