/*
 * Process-wide holder of three first-in, first-out queues: messages, toast messages and
 * exceptions. Code anywhere queues items through Current. A consumer drains them by checking the
 * matching Has property before calling the matching Next or Get method, since Queue.Dequeue throws
 * InvalidOperationException when the queue is empty. Items come out in the order they were queued.
 */
using System;
using System.Collections.Generic;

namespace AppLibrary
{
    public class InfoHandler
    {
        private static InfoHandler instance;
        private Queue<ErrorMessage> mMessages;
        private Queue<ToastMessage> mToastMessages;
        private Queue<Exception> mExceptions;

        private InfoHandler()
        {
            mMessages = new Queue<ErrorMessage>();
            mExceptions = new Queue<Exception>();
            mToastMessages = new Queue<ToastMessage>();
        }

        public static InfoHandler Current
        {
            get
            {
                // Created on first access and kept for the life of the process.
                if (instance == null)
                {
                    instance = new InfoHandler();
                }
                return instance;
            }
        }

        public bool HasException
        {
            get { return mExceptions.Count != 0; }
        }

        public bool HasMessage
        {
            get { return mMessages.Count != 0; }
        }

        public bool HasToastMessage
        {
            get { return mToastMessages.Count != 0; }
        }

        public ErrorMessage GetNextMessage()
        {
            return mMessages.Dequeue();
        }

        public Exception NextException()
        {
            return mExceptions.Dequeue();
        }

        public ToastMessage NextToastMessage()
        {
            return mToastMessages.Dequeue();
        }

        /// <summary>
        /// Any title and text become an ErrorMessage, whatever kind of message it is.
        /// </summary>
        public void QueueMessage(string title, string message)
        {
            mMessages.Enqueue(new ErrorMessage { Title = title, Message = message });
        }

        public void QueueException(Exception e)
        {
            mExceptions.Enqueue(e);
        }

        public void QueueToastMessage(ToastMessage tm)
        {
            mToastMessages.Enqueue(tm);
        }
    }
}
