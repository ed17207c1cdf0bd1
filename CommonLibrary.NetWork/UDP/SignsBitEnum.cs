namespace CommonLibrary.NetWork.UDP
{
    /// <summary>
    /// UDP 包头符号集的位索引：SIGN0 分包，SIGN1 包序号，SIGN2 CRC 校验
    /// </summary>
    public enum SignsBitEnum
    {
        SIGN0 = 0,
        SIGN1 = 1,
        SIGN2 = 2,
        SIGN3 = 3,
        SIGN4 = 4,
        SIGN5 = 5,
        SIGN6 = 6,
        SIGN7 = 7
    }
}
