/*
 * Wraps one SocketAsyncEventArgs with its own fixed buffer so that it can be reused across
 * asynchronous TCP operations. The buffer holds TCP_MAX_BYTES plus the 5-byte data offset and the
 * 4-byte length field from TCPHeadConst. Reset readies it for the next use, and Clear releases it
 * for good.
 */
using System;
using System.Net.Sockets;

namespace CommonLibrary.NetWork.TCP
{
    public class SocketAsyncToken
    {
        public SocketAsyncEventArgs SocketAsyncEventArgs;       

        public SocketAsyncToken()
        {
            this.SocketAsyncEventArgs = new SocketAsyncEventArgs();
            byte[] buffer = new byte[NetWorkConst.TCP_MAX_BYTES + TCPHeadConst.TCP_DATA_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH];
            this.SocketAsyncEventArgs.SetBuffer(buffer, 0, buffer.Length);
            // Storing the wrapper as UserToken lets a completion handler get back from the event
            // args to this object.
            this.SocketAsyncEventArgs.UserToken = this;
        }

        public void Reset()
        {
            this.SocketAsyncEventArgs.AcceptSocket = null;
            this.SocketAsyncEventArgs.RemoteEndPoint = null;            
            // An operation may have narrowed the offset and count, so this restores the full
            // buffer; the loop then zeroes bytes left from the previous use.
            this.SocketAsyncEventArgs.SetBuffer(0, NetWorkConst.TCP_MAX_BYTES + TCPHeadConst.TCP_DATA_OFFSET + TCPHeadConst.TCP_DATA_COUNT_LENGTH);
            for (int i = 0; i < this.SocketAsyncEventArgs.Buffer.Length; i++)
            {
                this.SocketAsyncEventArgs.Buffer[i] = 0;
            }
        }

        public void Clear()
        {
            // After Clear the args field is null, so Reset or any later use throws; call it only
            // when discarding the token.
            this.SocketAsyncEventArgs.SetBuffer(null, 0, 0);
            this.SocketAsyncEventArgs.UserToken = null;
            this.SocketAsyncEventArgs.AcceptSocket = null;
            this.SocketAsyncEventArgs.Dispose();
            this.SocketAsyncEventArgs = null;
        }
    }
}
