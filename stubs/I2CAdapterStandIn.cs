// Stand-in for a board's I2C adapter with a PSS chip on it, a device these machines lack.
// It answers reads from an image of the chip's memory and keeps the writes it is sent.
using System;
using System.Collections.Generic;
using System.IO;

namespace Intel.GALDETRO.Services.I2C
{
    public class I2CAdapterStandIn : I2CInterface
    {
        private byte chipAddress;
        private byte[] image;

        public List<Tuple<byte, byte[]>> Writes { get; private set; }

        public I2CAdapterStandIn(byte chipAddress, byte[] image)
        {
            this.chipAddress = chipAddress;
            this.image = image;
            Writes = new List<Tuple<byte, byte[]>>();
        }

        public void Write(byte address, byte[] data)
        {
            Writes.Add(Tuple.Create(address, data));
        }

        public byte[] ReadBuffer(byte address, int size, byte[] registerAddress)
        {
            if (address != chipAddress)
            {
                throw new IOException(string.Format("No device answers at I2C address {0:X2}", address));
            }
            int offset = Math.Min(registerAddress[0] | (registerAddress[1] << 8), image.Length);
            byte[] data = new byte[Math.Min(size, image.Length - offset)];
            Array.Copy(image, offset, data, 0, data.Length);
            return data;
        }
    }
}
