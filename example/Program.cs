using System;
using System.IO;
using Intel.GALDETRO.Hardware.Pss;
using Intel.GALDETRO.Services.I2C;

namespace PssExample
{
    public class Program
    {
        // Arguments: chip image file, access type name (default BXT_RVP_FABA_I2C_DBG_0),
        // device address in hex (default 50).
        public static void Main(string[] args)
        {
            // A missing image path throws IndexOutOfRangeException before any bus access.
            byte[] image = File.ReadAllBytes(args[0]);
            // Enum.Parse matches names case-sensitively and throws ArgumentException on an unknown
            // name.
            AccessType accessType = args.Length > 1 ? (AccessType)Enum.Parse(typeof(AccessType), args[1]) : AccessType.BXT_RVP_FABA_I2C_DBG_0;
            byte deviceAddress = args.Length > 2 ? Convert.ToByte(args[2], 16) : (byte)0x50;
            I2CAdapterStandIn adapter = new I2CAdapterStandIn(deviceAddress, image);
            Pss pss = new Pss(adapter, accessType, deviceAddress);
            foreach (PssFieldTypes type in Enum.GetValues(typeof(PssFieldTypes)))
            {
                // Undefined has no field location, so it is never read.
                if (type != PssFieldTypes.Undefined)
                {
                    PssField field = pss.ReadPssField(type);
                    Console.WriteLine("{0}: {1}", field.FieldName, field.FieldValue);
                }
            }
            foreach (Tuple<byte, byte[]> write in adapter.Writes)
            {
                Console.WriteLine("bus write {0:X2}: {1}", write.Item1, BitConverter.ToString(write.Item2));
            }
        }
    }
}
