/*
 * Reads fixed-size fields from a device over an I2C connector and wraps the raw bytes as named
 * text values. A caller builds Pss with a connector, an access type and a device address, then
 * asks for a field either by PssFieldTypes or by an explicit offset and size. GetFieldLocation
 * maps PssFieldTypes to a fixed offset and byte count. Every public read funnels into one private
 * method, which first sends the writes tied to the access type and then reads the field. It
 * returns a PssField whose FieldName is the enum name and whose FieldValue is the ASCII decoding
 * of the bytes.
 */
using System;
using System.Text;
using Intel.GALDETRO.Services.I2C;

namespace Intel.GALDETRO.Hardware.Pss
{
    public enum PssFieldTypes
    {
        Undefined = 0,
        SerialNumber,
        Rework,
        location,
        IntelPartNumber,
        ProductFamily,
        WorkOrderNumber,
        PmicVersion,
    }
    public enum AccessType
    {
        BXT_RVP_FABA_I2C_DBG_0 =0,
        BXT_RVP_FABB_I2C_DBG_0 =1,
        BXT_RVP_I2C_PTI =2,
        psscpusoci2ctwobyteoffset = 3,
        psssoci2ctwobyteoffset = 4
    }
    public class FieldLocation : ICloneable
    {
        public uint Offset { get; private set; }
        public int Size { get; private set; }

        public FieldLocation(uint offset, int size)
        {
            Offset = offset;
            Size = size;
        }

        /// <summary>
        /// Maps each named field to its fixed offset and length; Undefined gives null. For example,
        /// SerialNumber yields offset 0x8000 and 16 bytes.
        /// </summary>
        public static FieldLocation GetFieldLocation(PssFieldTypes type)
        {
            FieldLocation field = null;
            switch (type)
            {
                case PssFieldTypes.Undefined:
                    return null;
                case PssFieldTypes.SerialNumber:
                    field = new FieldLocation(0x8000, 0x10);
                    break;
                case PssFieldTypes.Rework:
                    field = new FieldLocation(0x4000, 0xc);
                    break;
                case PssFieldTypes.location:
                    field = new FieldLocation(0x7000, 0x10);
                    break;
                case PssFieldTypes.IntelPartNumber:
                    field = new FieldLocation(0xa000, 0xc);
                    break;
                case PssFieldTypes.ProductFamily:
                    field = new FieldLocation(0xac00, 0x10);
                    break;
                case PssFieldTypes.WorkOrderNumber:
                    field = new FieldLocation(0x9000, 0x10);
                    break;
                case PssFieldTypes.PmicVersion:
                    field = new FieldLocation(0x6200, 0x6);
                    break;
            }
            return field;
        }

        /// <summary>
        /// Both properties are value types, so the memberwise copy shares nothing with the source.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public class Pss
    {
        private I2CInterface connector = null;
        private byte deviceAddress = 0;
        /// <summary>
        /// Chooses which setup writes ReadPssField sends before each read.
        /// </summary>
        private AccessType accessType;
        public Pss()
        {
        }

        public Pss(I2CInterface connector, AccessType accessType, byte deviceAddress)
        {
            this.connector = connector;
            this.deviceAddress = deviceAddress;
            this.accessType = accessType;
        }

        /// <summary>
        /// Explicit reads pass Undefined as the type, so the returned field's FieldName is
        /// "Undefined".
        /// </summary>
        public PssField ReadPssField(uint offset, int size)
        {
            return ReadPssField(new FieldLocation(offset, size));
        }

        public PssField ReadPssField(FieldLocation fieldLocation)
        {
            return ReadPssField(PssFieldTypes.Undefined, fieldLocation);
        }

        public PssField ReadPssField(PssFieldTypes type)
        {
            return ReadPssField(type, FieldLocation.GetFieldLocation(type));
        }

        private PssField ReadPssField(PssFieldTypes type, FieldLocation field)
        {
            // For the first three access types, writes to a fixed address are sent before every
            // read. Any other access type sends nothing and goes straight to the read.
            switch (accessType)
            {
                case AccessType.BXT_RVP_FABA_I2C_DBG_0:
                connector.Write(0x44, new byte[] { 0x0d, 0xbf });
                connector.Write(0x44, new byte[] { 0x05, 0xff });
                break;
                case AccessType.BXT_RVP_FABB_I2C_DBG_0:
                connector.Write(0x46, new byte[] { 0x0d, 0xbf });
                connector.Write(0x46, new byte[] { 0x05, 0xff });
                break;
                case AccessType.BXT_RVP_I2C_PTI:
                connector.Write(0xe2, new byte[] { 0x06 });
                break;
            }
            // The offset is sent low byte first, then high byte, so 0x8000 goes out as {0x00,
            // 0x80} and bits above 16 are dropped. Exactly field.Size bytes are read back.
            byte[] byteData = connector.ReadBuffer(deviceAddress, field.Size, new byte[] { (byte)(field.Offset & 0xFF), (byte)((field.Offset & 0xFF00) >> 8) });
            return new PssField(type.ToString(), byteData);
        }
    }

    public class PssField : ICloneable
    {
        public byte[] ByteBuffer {get; private set;}
        public string FieldValue { get; private set; }
        public string FieldName { get; private set; }

        public PssField()
        {
        }

        /// <summary>
        /// Each char is cast to a byte, keeping only its low 8 bits, so "AB" gives {0x41, 0x42}.
        /// FieldValue keeps the given string untrimmed.
        /// </summary>
        public PssField(string fieldName, string fieldValue)
        {
            ByteBuffer = new byte[fieldValue.Length];
            for (int i = 0; i < fieldValue.Length; ++i)
            {
                ByteBuffer[i] = (byte)fieldValue[i];
            }

            FieldName = fieldName;
            FieldValue = fieldValue;

        }

        public PssField(string fieldName, params byte[] byteBuffer)
        {
            // Copies the input, so later changes to the caller's array don't alter ByteBuffer.
            ByteBuffer = new byte[byteBuffer.Length];
            Buffer.BlockCopy(byteBuffer, 0, ByteBuffer, 0, byteBuffer.Length);
            // ASCIIEncoding turns any byte above 0x7F into '?', so FieldValue can differ from
            // ByteBuffer, which keeps the raw bytes.
            // Removes only NUL padding at both ends. Spaces and NULs inside the text stay, so
            // "AB\0\0" becomes "AB".
            FieldValue = Encoding.ASCII.GetString(byteBuffer).Trim('\0');
            FieldName = fieldName;
        }

        /// <summary>
        /// The copy is shallow, so the clone shares the same ByteBuffer array as the original.
        /// </summary>
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
