namespace Manhattan_Control_Panel
{
    /// <summary>
    /// One page of a memory: its physical start address, its size and its bytes.
    /// </summary>
    public class FLASH_PAGE
    {
        public uint addr;
        public uint size;
        public byte[] data;
    }
}
