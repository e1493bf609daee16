/*
 * Frames tokens on a byte stream. Write sends a four-byte length followed by the token's bytes and
 * then flushes. ReadToken reads that length and then exactly that many bytes through ReadFully,
 * and it yields null instead of throwing when the stream ends, an IOException occurs or the length
 * is negative.
 */
using System;
using System.IO;

namespace CaltaFen.ROL.Remoting.IO
{
    /// <summary>
    /// 通讯对象流：每个 Token 以 4 字节长度（BitConverter）开头，后跟数据
    /// </summary>
    public class TokenStream
    {
        /// <summary>
        /// The class never opens, closes or disposes this stream, so whoever passed it in owns its
        /// lifetime.
        /// </summary>
        private readonly Stream _stream;

        public TokenStream(Stream stream)
        {
            this._stream = stream;
        }

        /// <summary>
        /// 写入一个通讯对象
        /// </summary>
        /// <param name="token"></param>
        public void Write(Token token)
        {
            // For a Size of 10 the buffer is 14 bytes: the length sits in bytes 0 to 3 and the
            // data starts at index 4, all sent in one Write.
            byte[] tBuffer = new byte[4 + token.Size];
            BitConverter.GetBytes(token.Size).CopyTo(tBuffer, 0);
            Array.Copy(token.Data, token.Offset, tBuffer, 4, token.Size);
            this._stream.Write(tBuffer, 0, tBuffer.Length);
            this._stream.Flush();
        }

        /// <summary>
        /// 读取一个通讯对象，流已结束或已断开时返回 null
        /// </summary>
        /// <returns></returns>
        public Token ReadToken()
        {
            byte[] tHead = new byte[4];
            if (!this.ReadFully(tHead))
            {
                return null;
            }
            // BitConverter uses the machine's byte order, so the writer and the reader must share
            // it.
            int tSize = BitConverter.ToInt32(tHead, 0);
            if (tSize < 0)
            {
                return null;
            }
            // A zero length gives an empty array, which ReadFully accepts without reading
            // anything.
            byte[] tData = new byte[tSize];
            if (!this.ReadFully(tData))
            {
                return null;
            }
            return new Token(tData);
        }

        private bool ReadFully(byte[] buffer)
        {
            int tRead = 0;
            try
            {
                while (tRead < buffer.Length)
                {
                    // Read may return fewer bytes than asked, so the loop resumes at tRead. A zero
                    // count before the buffer fills means the stream ended, and the call fails.
                    int tCount = this._stream.Read(buffer, tRead, buffer.Length - tRead);
                    if (tCount <= 0)
                    {
                        return false;
                    }
                    tRead += tCount;
                }
            }
            catch (IOException)
            {
                return false;
            }
            return true;
        }
    }
}
