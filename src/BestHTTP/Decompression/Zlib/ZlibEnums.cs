/*
 * Small enums for the zlib code: block progress, compress or decompress direction, compression
 * strategy, deflate flavor, flush kinds and stream framing.
 */
namespace BestHTTP.Decompression.Zlib
{
    internal enum BlockState
    {
        NeedMore = 0,
        BlockDone,
        FinishStarted,
        FinishDone,
    }

    public enum CompressionMode
    {
        Compress = 0,
        Decompress = 1,
    }

    public enum CompressionStrategy
    {
        Default = 0,
        Filtered = 1,
        HuffmanOnly = 2,
    }

    internal enum DeflateFlavor
    {
        Store,
        Fast,
        Slow,
    }

    public enum FlushType
    {
        None = 0,
        Partial,
        Sync,
        Full,
        Finish,
    }

    internal enum ZlibStreamFlavor
    {
        /// <summary>
        /// Values start at 1950 rather than 0, so a default-initialized field matches none of these
        /// flavors.
        /// </summary>
        ZLIB = 1950,
        DEFLATE = 1951,
        GZIP = 1952,
    }
}
