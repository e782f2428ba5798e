namespace Intel.GALDETRO.Services.I2C
{
    /// <summary>
    /// The I2C connector that the caller hands to Pss; the real one drives a board's I2C adapter.
    /// </summary>
    public interface I2CInterface
    {
        void Write(byte address, byte[] data);

        byte[] ReadBuffer(byte address, int size, byte[] registerAddress);
    }
}
