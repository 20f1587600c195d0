/*
 * Stand-in for the outside `syntax` library: a registry of data sources, used here only as a
 * parameter type.
 */
namespace syntax.DbFx
{
    public interface IDataSourceRegistry<T>
    {
    }
}
