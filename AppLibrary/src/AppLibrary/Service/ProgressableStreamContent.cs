/*
 * HttpContent that copies a stream to the request in fixed-size chunks, reporting progress after
 * each one. Progress goes into the UploadState as a fraction of the length read at construction
 * and is announced through Helper.Current.SendOnChunk. The content disposes the stream it was
 * given.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace AppLibrary.Service
{
	internal class ProgressableStreamContent : HttpContent
	{
		private const int DefaultBufferSize = 4096;
		private System.IO.Stream mContent = null;
		private int mBufferSize = -1;
		private bool mContentConsumed = false;
		private UploadState mState = null;
		private long mLength = -1;

		public ProgressableStreamContent(System.IO.Stream content, UploadState state) : this(content, DefaultBufferSize, state)
		{
		}

		/// <summary>
		/// Rejects a null stream and a non-positive buffer size; state is unchecked but must be
		/// non-null when serialization runs, as each chunk writes to it.
		/// </summary>
		public ProgressableStreamContent(System.IO.Stream content, int bufferSize, UploadState state)
		{
			if (content == null)
				throw new ArgumentNullException("content");
			if (bufferSize <= 0)
				throw new ArgumentOutOfRangeException("bufferSize");

			mContent = content;
			mBufferSize = bufferSize;
			mState = state;
			mLength = content.Length;
		}

		/// <summary>
		/// PrepareContent runs on the caller's thread, so a repeat send of a non-seekable stream
		/// fails before copying; the copy runs on a thread-pool thread with blocking Read and
		/// Write.
		/// </summary>
		protected override Task SerializeToStreamAsync(System.IO.Stream stream, TransportContext context)
		{
			PrepareContent();

			return Task.Run(() =>
			{
				byte[] buffer = new byte[mBufferSize];
				var length = mContent.Length;
				var recived = 0;
				using (mContent)
				{
					while (true)
					{
						var pos = mContent.Read(buffer, 0, buffer.Length);
						if (pos <= 0) return;

						recived += pos;
						// Set before the chunk is written: with 10000 bytes and a 4096-byte buffer
						// it reads 0.4096, 0.8192, then 1.0; an empty stream returns on the first
						// Read.
						mState.Procent = ((float)recived / (float)mLength);
						Helper.Current.SendOnChunk(mState);
						System.Console.WriteLine(String.Format("{0} / {1} = {2}%", recived, mLength, mState.Procent));

						stream.Write(buffer, 0, pos);
					}
				}
			});
		}

		/// <summary>
		/// A known length lets HttpClient send Content-Length instead of chunked encoding.
		/// </summary>
		protected override bool TryComputeLength(out long length)
		{
			length = mContent.Length;
			return true;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mContent.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The first call only marks the content as consumed; later calls rewind a seekable stream
		/// or throw.
		/// </summary>
		private void PrepareContent()
		{
			if (mContentConsumed)
			{
				// If the content needs to be written to a target stream a 2nd time, then the stream must support
				// seeking (e.g. a FileStream), otherwise the stream can't be copied a second time to a target 
				// stream (e.g. a NetworkStream).
				if (mContent.CanSeek)
				{
					mContent.Position = 0;
				}
				else
				{
					throw new InvalidOperationException("SR.net_http_content_stream_already_read");
				}
			}

			mContentConsumed = true;
		}
	}
}
