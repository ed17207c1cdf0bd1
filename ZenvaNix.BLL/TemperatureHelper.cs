/*
 * Forwards the pcidlist array to QueryTemperature.QueryTemp and returns its Temperaturerep
 * response unchanged.
 */
namespace ZenvaNix.BLL
{
    /// <summary>
    /// 返回前台的读取温度Json，从这到DAL
    /// </summary>
    public class TemperatureHelper
    {
        public static ZenvaNix.MainVersionService.QueryTemperature.Temperaturerep QueryTemperature(string[] pcidlist)
        {
            return ZenvaNix.MainVersionService.QueryTemperature.QueryTemp(pcidlist);
        }
    }
}
