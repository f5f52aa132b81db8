using System;
using UnityEngine;

namespace NetworkModule
{
    /// <summary>
    /// Fixed capacity. Position marks the next unread byte and Length the end of written data.
    /// </summary>
    class RecvBuffer
    {
        byte[] m_Buff;

        public RecvBuffer(int capacity)
        {
            m_Buff = new byte[capacity];
            
            this.Position = 0;
            this.Length = 0;
        }

        public int Position
        {
            get;
            set;
        }

        public int Length
        {
            get;
            set;
        }

        public int BytesAvalable
        {
            get { return this.Length - this.Position; }
        }

        public void Clear()
        {
            this.Position = 0;
            this.Length = 0;
        }

        /// <summary>
        /// Rewinds once all data has been read; otherwise new bytes go after Length, with unread
        /// bytes moved to the start when space runs out. Array.Copy throws once capacity is exceeded.
        /// </summary>
        public void Add(byte[] bytes, int length)
        {
            if (this.Position == this.Length)
            {
                this.Clear();
            }
            else if (this.Position > 0 && this.Length + length > m_Buff.Length)
            {
                int unread = this.BytesAvalable;
                Array.Copy(m_Buff, this.Position, m_Buff, 0, unread);
                this.Position = 0;
                this.Length = unread;
            }
            Array.Copy(bytes, 0, m_Buff, this.Length, length);
            this.Length += length;
        }

        public byte[] GetBuffer()
        {
            return m_Buff;
        }

        /// <summary>
        /// Reads past Length are not caught, so check BytesAvalable first.
        /// </summary>
        public void ReadBytes(ref byte[] bytes, int size)
        {
            Array.Copy(m_Buff, this.Position, bytes, 0, size);
            this.Position += size;
        }
    }
}
