/*
 * Gets a version model without any key and updates it from a time string.
 */
namespace ZenvaNix.IDAL
{
    /// <summary>
    /// 接口层MainVersion
    /// </summary>
    public interface IMainVersion
    {
        bool Update(string UpdateTime);
        ZenvaNix.Model.MainVersion GetModel();
    }
}
