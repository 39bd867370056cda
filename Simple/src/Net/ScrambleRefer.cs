/*
 * Derives two XOR tables from a 16-bit key with a linear congruential generator and applies either
 * one to byte arrays in place. The same key always yields the same tables, so both sides can
 * rebuild them from the two key bytes alone. The byte-array constructor reads those bytes back
 * from the front of the data.
 */
using System;

namespace Simple.Net
{
    /// <summary>
    /// 以一个 16 位密钥生成的扰码表，对字节数据进行可逆扰码（同一扰码表再扰一次即还原）。
    /// </summary>
    public class ScrambleRefer
    {
        byte[] _source;
        byte[] _body;
        byte[] _number;

        /// <summary>
        /// 以指定的密钥构造扰码表。
        /// </summary>
        public ScrambleRefer(short key)
        {
            // Two bytes in machine byte order, which the byte[] constructor reads back with
            // BitConverter.ToInt16.
            _source = BitConverter.GetBytes(key);
            // 线性同余序列：正文用 256 字节，数字用 4 字节。
            uint seed = (ushort)key * 2654435761u + 0x9E3779B9u;
            _body = new byte[256];
            for (int i = 0; i < _body.Length; i++)
            {
                seed = seed * 1103515245u + 12345u;
                // Each entry is bits 16 to 23 of the generator state.
                _body[i] = (byte)(seed >> 16);
            }
            _number = new byte[4];
            // Continues the same sequence after the 256 body steps, so the number table differs
            // from the start of the body table.
            for (int i = 0; i < _number.Length; i++)
            {
                seed = seed * 1103515245u + 12345u;
                _number[i] = (byte)(seed >> 16);
            }
        }
        /// <summary>
        /// 以数据的前 2 个字节（<see cref="ScrambleSource"/>）为密钥构造扰码表。
        /// </summary>
        public ScrambleRefer(byte[] data) : this(BitConverter.ToInt16(data, 0)) { }

        /// <summary>
        /// 密钥的 2 个字节。
        /// </summary>
        public byte[] ScrambleSource { get { return _source; } }
        /// <summary>
        /// 用于正文的扰码表。
        /// </summary>
        public byte[] BodyScramble { get { return _body; } }
        /// <summary>
        /// 用于数字（4 字节）的扰码表。
        /// </summary>
        public byte[] NumberScramble { get { return _number; } }

        /// <summary>
        /// 就地扰码（或还原）指定的数据，并返回该数据。
        /// </summary>
        public static byte[] ScrambleBytes(byte[] data, byte[] scramble)
        {
            // Entry i uses table[i % length], so with the 256-byte table, data[256] reuses
            // table[0]. XOR with the same table twice restores the input.
            for (int i = 0; i < data.Length; i++)
                data[i] ^= scramble[i % scramble.Length];
            return data;
        }
    }
}
