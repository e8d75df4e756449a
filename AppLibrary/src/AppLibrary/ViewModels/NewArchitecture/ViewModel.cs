/*
 * Defines a base for view models that take the pending message for their concrete type from
 * ViewModelMessageController in the constructor, then read typed values from it, usually in
 * Initialize. ExampleViewModel1 builds and sends a message addressed to ExampleViewModel2, which
 * must happen before ExampleViewModel2 is constructed because construction consumes the message.
 */
using AppLibrary.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static AppLibrary.ViewModels.NewArchitecture.ExampleViewModel1;

namespace AppLibrary.ViewModels.NewArchitecture
{
    public abstract class ViewModel
    {
        protected ViewModelMessageController.ViewModelMessage _message;
        protected ViewModelMessageController.ViewModelCallback _callback;

        protected abstract Dictionary<string, Type> ExpectedData { get; }

        public Action<string> OnError;

        public abstract Task<bool> Initialize();

        public bool Loaded { get; set; }

        protected bool HasMessage => _message != null;

        public ViewModel()
        {
            // Removes the pending message for this concrete type from the controller, so a second
            // instance of the same type gets an empty message, and a message sent after
            // construction is not seen.
            _message = ViewModelMessageController.GetMessage(GetType());
        }

        /// <summary>
        /// Returns defaultValue when the key is absent, and throws InvalidCastException when the
        /// stored value's runtime type is not exactly A, e.g. a stored long read as int.
        /// </summary>
        public A Get<A>(string key, A defaultValue = default) => _message.Get(key, defaultValue);

        /// <summary>
        /// Never returns false: a missing key or a different type throws. The type comparison is
        /// exact, so a subtype of the expected type also fails.
        /// </summary>
        public bool IsExpectedTypeForKey(string key, Type type)
        {
            if(ExpectedData == null || !ExpectedData.ContainsKey(key))
            {
                throw new Exception($"Key not present");
            }

            if (ExpectedData[key] != type)
            {
                throw new Exception($"Unexpected type. {ExpectedData[key]} was expected");
            }

            return true;
        }

        public void ClearCallbacks()
        {
            // Clears only synchronous callbacks registered under this concrete type; async
            // callbacks stay registered.
            ViewModelMessageController.ClearCallbacks(this.GetType());
        }

        public class ViewModelMessageDataException : Exception
        {
            public ViewModelMessageDataException(string message): base(message)
            {

            }
        }
    }

    public class ExampleViewModel1 : ViewModel
    {
        public void StartResponse()
        {
            var headerId = 1337;

            // Send throws ArgumentException if ExampleViewModel2 still holds an unconsumed
            // message.
            ViewModelMessageController.ConstructMessage(typeof(ExampleViewModel2))
                .Add(ExampleViewModel2.KEY_HEADER_ID, headerId)
                .Send();
        }

        protected override Dictionary<string, Type> ExpectedData => throw new NotSupportedException();

        public override async Task<bool> Initialize()
        {
            throw new NotSupportedException();
        }

        public enum ActionType
        {
            NewResponse
        }
    }

    public class ExampleViewModel2 : ViewModel
    {
        public const String KEY_HEADER_ID = "HEADER_ID";

        private int _headerId;

        protected override Dictionary<string, Type> ExpectedData => throw new NotSupportedException();

        public override async Task<bool> Initialize()
        {
            if (HasMessage)
            {
                // Must be read as exactly int to match the boxed int added by ExampleViewModel1; a
                // missing key yields 0.
                _headerId = Get<int>(KEY_HEADER_ID);

                return true;
            }

            return false;
        }

        public enum ActionType { Close, CreateQuestionResponse }
    }
}
