// Stand-in for the VallaLio.Seed framework: the unit of work the services read and write through.
namespace VallaLio.Seed.NLayer.Data
{
    public interface IDataContext
    {
        IDataView<T, K> GetView<T, K>() where T : class;

        void ApplyChanges(bool detectChanges = true);
    }
}
