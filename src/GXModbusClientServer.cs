/*
 * Holds one Modbus client server entry and renders it as a comma-separated SModCList command, with
 * static helpers to copy and compare entries.
 */
using System.Collections.Generic;

namespace MelviRix.Device.GX
{
    public class GXModbusClientServer
    {
        public int RegisterNo { get; set; }
        public string ServerName { get; set; }
        public int PortNo { get; set; }
        public bool Used { get; set; }

        public GXModbusClientServer()
        {
            Used = false;
        }

        public string GetCommand()
        {
            // Example: RegisterNo 1, ServerName "host", PortNo 502 gives SModCList,1,'host',502,
            // with the name wrapped in single quotes.
            List< string > setting = new List< string >();
            setting.Add("SModCList");
            setting.Add(RegisterNo.ToString());
            setting.Add("'" + ServerName + "'");
            setting.Add(PortNo.ToString());

            return string.Join(",", setting);
        }

        public static GXModbusClientServer Clone(GXModbusClientServer other)
        {
            // Only RegisterNo, ServerName and PortNo are copied, so the copy's Used is always
            // false from the constructor, whatever the source holds.
            return new GXModbusClientServer()
            {
                RegisterNo = other.RegisterNo, 
                ServerName = other.ServerName,
                PortNo = other.PortNo
            };
        }

        public static bool Compare(GXModbusClientServer server01, GXModbusClientServer server02)
        {
            bool R = true;

            if (server01 != null && server02 != null)
            {
                // Equality looks only at ServerName and PortNo, so RegisterNo and Used are
                // ignored; two nulls count as equal and one null does not.
                R = server01.ServerName == server02.ServerName && server01.PortNo == server02.PortNo;
            }
            else if (server01 == null && server02 == null)
            {
                R = true;
            }
            else
            {
                R = false;
            }

            return R;
        }
    }
}
