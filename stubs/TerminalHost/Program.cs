// Stand-in for the terminal-management host at RemoteIP:RemotePort, which is another program.
// It listens with the project's own UDPServer on the port given first on its command line and
//  - prints each version notice (command 0xEB: server type, version, URL, as
//    MainVersion.VersionStruct lays them out), one line per notice;
//  - answers each temperature query (command 0xEC) with one record per requested PCID in the
//    layout QueryTemperature.Temperaturerep.Parse reads. The values come from the text file given
//    second on the command line, one line per PCID: PCID cpu mainboard harddisk display cpufan.
//    A PCID that the file does not list gets zeros. The file is read at every query.
// Usage: mono TerminalHost.exe PORT [TEMPERATURE_FILE]
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CommonLibrary.NetWork;
using CommonLibrary.NetWork.UDP;
using ZenvaNix.MainVersionService;

namespace ZenvaNix.TerminalHost
{
    public class Program
    {
        private static string temperatureFile;

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            temperatureFile = args.Length > 1 ? args[1] : null;
            UDPServer server = new UDPServer(port);
            server.OnDataArrive += DataArrive;
            server.OnError += (sender, ex) => Console.Error.WriteLine("error: " + ex.Message);
            server.Start();
            Console.WriteLine("listening on udp port " + port);
            Thread.Sleep(Timeout.Infinite);
        }

        private static void DataArrive(NetWorkData data)
        {
            int offset = data.RecvDataOffset;
            SCmdHeader header = SCmdHeader.Parse(data.RecvData, offset);
            if (header.CCmdId == 0xEB)
            {
                byte serverType = data.RecvData[offset + header.ByteLength];
                ulong version = BitConverter.ToUInt64(data.RecvData, offset + header.ByteLength + 1);
                SStr url = SStr.Parse(data.RecvData, offset + header.ByteLength + 9);
                Console.WriteLine("notice server={0} version={1} url={2}", serverType, version, url);
            }
            else if (header.CCmdId == 0xEC)
            {
                int index = offset + header.ByteLength;
                int count = BitConverter.ToInt32(data.RecvData, index);
                index += 4;
                Dictionary<string, float[]> values = ReadTemperatures();
                List<byte> reply = new List<byte>(new SCmdHeader(0xEC, 0x00).ToBytes());
                reply.AddRange(BitConverter.GetBytes(count));
                for (int i = 0; i < count; i++)
                {
                    SStr pcid = SStr.Parse(data.RecvData, index);
                    index += pcid.ByteLength;
                    float[] temps;
                    if (!values.TryGetValue(pcid.ToString(), out temps))
                    {
                        temps = new float[5];
                    }
                    foreach (float temp in temps)
                    {
                        reply.AddRange(BitConverter.GetBytes(temp));
                    }
                    reply.AddRange(pcid.ToBytes());
                }
                data.ReturnData = reply.ToArray();
                data.ReturnDataOffset = 0;
                data.ReturnDataLength = data.ReturnData.Length;
                Console.WriteLine("temperature query for {0} terminals", count);
            }
        }

        private static Dictionary<string, float[]> ReadTemperatures()
        {
            Dictionary<string, float[]> values = new Dictionary<string, float[]>();
            if (temperatureFile != null && File.Exists(temperatureFile))
            {
                foreach (string line in File.ReadAllLines(temperatureFile))
                {
                    string[] parts = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length == 6)
                    {
                        float[] temps = new float[5];
                        for (int i = 0; i < temps.Length; i++)
                        {
                            temps[i] = float.Parse(parts[i + 1], System.Globalization.CultureInfo.InvariantCulture);
                        }
                        values[parts[0]] = temps;
                    }
                }
            }
            return values;
        }
    }
}
