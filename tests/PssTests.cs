using System;
using System.Linq;
using System.Text;
using Intel.GALDETRO.Hardware.Pss;
using Intel.GALDETRO.Services.I2C;
using Xunit;

namespace PssTests
{
    public class PssTests
    {
        /// <summary>
        /// Renders the recorded writes as address:bytes pairs joined by spaces, so 0x44 with {0x0D,
        /// 0xBF} becomes "44:0D-BF", and no writes give "".
        /// </summary>
        private static string WritesOf(I2CAdapterStandIn adapter)
        {
            return string.Join(" ", adapter.Writes.Select(w => w.Item1.ToString("X2") + ":" + BitConverter.ToString(w.Item2)));
        }

        [Fact]
        public void GetFieldLocationGivesOffsetAndSizeAndNullForUndefined()
        {
            FieldLocation location = FieldLocation.GetFieldLocation(PssFieldTypes.SerialNumber);
            Assert.Equal(0x8000u, location.Offset);
            Assert.Equal(0x10, location.Size);
            Assert.Null(FieldLocation.GetFieldLocation(PssFieldTypes.Undefined));
        }

        [Fact]
        public void FieldFromBytesTrimsNulPaddingAndKeepsRawBytes()
        {
            // Expected "A\0B?": the leading and trailing NULs are dropped, the inner NUL stays,
            // and the non-ASCII byte 0xC3 shows as '?', while ByteBuffer keeps all seven bytes.
            byte[] raw = new byte[] { 0, 0x41, 0, 0x42, 0xC3, 0, 0 };
            PssField field = new PssField("Rework", raw);
            Assert.Equal("A\0B?", field.FieldValue);
            Assert.Equal(raw, field.ByteBuffer);
        }

        [Fact]
        public void FieldFromTextKeepsLowByteOfEachCharAndClonesToAnotherField()
        {
            // U+0142 has low byte 0x42, the same byte as 'B', yet FieldValue keeps the original
            // text.
            PssField field = new PssField("Rework", "A\u0142");
            Assert.Equal(new byte[] { 0x41, 0x42 }, field.ByteBuffer);
            PssField copy = (PssField)field.Clone();
            Assert.NotSame(field, copy);
            Assert.Equal(new object[] { "Rework", "A\u0142", field.ByteBuffer }, new object[] { copy.FieldName, copy.FieldValue, copy.ByteBuffer });
        }

        [Theory]
        [InlineData(AccessType.BXT_RVP_FABA_I2C_DBG_0, "44:0D-BF 44:05-FF")]
        [InlineData(AccessType.BXT_RVP_FABB_I2C_DBG_0, "46:0D-BF 46:05-FF")]
        [InlineData(AccessType.BXT_RVP_I2C_PTI, "E2:06")]
        [InlineData(AccessType.psssoci2ctwobyteoffset, "")]
        public void ReadByTypeSendsRoutingWritesThenReadsField(AccessType accessType, string writes)
        {
            byte[] image = new byte[0x10000];
            Encoding.ASCII.GetBytes("Family X").CopyTo(image, 0xac00);
            I2CAdapterStandIn adapter = new I2CAdapterStandIn(0x50, image);
            PssField field = new Pss(adapter, accessType, 0x50).ReadPssField(PssFieldTypes.ProductFamily);
            // The PTI route expects one write of 06 to 0xE2, and the two-byte-offset type expects
            // none.
            Assert.Equal(writes, WritesOf(adapter));
            Assert.Equal("ProductFamily", field.FieldName);
            Assert.Equal("Family X", field.FieldValue);
        }

        [Fact]
        public void ReadByOffsetAndSizeReadsThatRangeAsUndefined()
        {
            byte[] image = new byte[0x10000];
            Encoding.ASCII.GetBytes("SN42").CopyTo(image, 0x8000);
            I2CAdapterStandIn adapter = new I2CAdapterStandIn(0x50, image);
            // Reading by raw range still sends the routing write and yields a field named
            // "Undefined".
            PssField field = new Pss(adapter, AccessType.BXT_RVP_I2C_PTI, 0x50).ReadPssField(0x8000, 0x10);
            Assert.Equal("E2:06", WritesOf(adapter));
            Assert.Equal("Undefined", field.FieldName);
            Assert.Equal("SN42", field.FieldValue);
        }
    }
}
