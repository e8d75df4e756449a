/*
 * Routes one-shot data messages and result callbacks between view models through static
 * dictionaries keyed by view model type. A sender builds a ViewModelMessage with ConstructMessage,
 * fills it with Add or AddCopy and calls Send; the receiving view model's constructor later takes
 * it with GetMessage, which removes it, so each type holds at most one pending message. Callbacks
 * are registered per type and enum action value, and are dropped once they return true when
 * triggered. One instance per type can also be parked with AddViewModel and handed out once by
 * CreateViewModel.
 */
using AppLibrary.NewDesign;
using AppLibrary.ViewModels.NewArchitecture;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AppLibrary.ViewModels
{
    public class ViewModelMessageController
    {
        /// <summary>
        /// At most one pending message per receiving type; an entry is removed when it is read.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, object>> _messages;
        /// <summary>
        /// Per type, one callback per action value; registering again replaces the earlier one.
        /// </summary>
        private static Dictionary<Type, Dictionary<Enum, ViewModelCallback>> _callbacks;
        private static Dictionary<Type, Dictionary<Enum, ViewModelAsyncCallback>> _asyncCallbacks;
        /// <summary>
        /// Instances parked by AddViewModel; created lazily there, which is why CreateViewModel
        /// checks for null.
        /// </summary>
        private static Dictionary<Type, ViewModel> _viewModels;

        /// <summary>
        /// Deep copy through a JSON round trip. T must report IsSerializable, as primitives,
        /// strings and types marked [Serializable] do; a null source returns default without
        /// serializing.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                return default(T);
            }

            // Only what Json.NET writes and reads back survives, by default public properties and
            // fields; private state and shared references are not kept.
            string json = JsonConvert.SerializeObject(source);
            return JsonConvert.DeserializeObject<T>(json);
        }

        /// <summary>
        /// Other members reach the map through this property; GetMessage reads _messages directly,
        /// which is non-null there because its preceding Messages access created it.
        /// </summary>
        private static Dictionary<Type, Dictionary<string, object>> Messages
        {
            get
            {
                if (_messages == null)
                {
                    _messages = new Dictionary<Type, Dictionary<string, object>>();
                }

                return _messages;
            }
        }

        private static Dictionary<Type, Dictionary<Enum, ViewModelCallback>> Callbacks
        {
            get
            {
                if (_callbacks == null)
                {
                    _callbacks = new Dictionary<Type, Dictionary<Enum, ViewModelCallback>>();
                }

                return _callbacks;
            }
        }

        private static Dictionary<Type, Dictionary<Enum, ViewModelAsyncCallback>> AsyncCallbacks
        {
            get
            {
                if (_asyncCallbacks == null)
                {
                    _asyncCallbacks = new Dictionary<Type, Dictionary<Enum, ViewModelAsyncCallback>>();
                }

                return _asyncCallbacks;
            }
        }

        /// <summary>
        /// Stores the dictionary itself, not a copy, so later changes by the sender are seen by the
        /// receiver. Throws if the receiver still has an unread message.
        /// </summary>
        public static void SendMessage(Type receivingType, Dictionary<string, object> data)
        {
            if (Messages.ContainsKey(receivingType))
            {
                throw new ArgumentException($"The type {receivingType} already has a message!");
            }

            Messages.Add(receivingType, data);
        }

        /// <summary>
        /// Reached through ViewModelMessage.Send; a message built with no Add call stores a null
        /// Data dictionary.
        /// </summary>
        protected static void SendMessage(ViewModelMessage message)
        {
            if (Messages.ContainsKey(message.ReceivingType))
            {
                throw new ArgumentException($"The type {message.ReceivingType} already has a message!");
            }

            Messages.Add(message.ReceivingType, message.Data);
        }
        /// <summary>
        /// Only sets the receiver; nothing is stored until Send.
        /// </summary>
        public static ViewModelMessage ConstructMessage(Type receivingType) => new ViewModelMessage{ReceivingType = receivingType};

        public static ViewModelMessage GetMessage(Type forType)
        {
            if (Messages.ContainsKey(forType))
            {
                // Hands back the stored data and removes the entry, so a second call for the same
                // type gets an empty message.
                var m = new ViewModelMessage { Data = _messages[forType] };

                Messages.Remove(forType);

                return m;
            }
            else
            {
                // On a miss, returns a message with null Data rather than null, so callers always
                // get an object.
                return new ViewModelMessage();
            }
        }

        /// <summary>
        /// Result passed to callbacks; as a struct it is copied on each pass, and copies made after
        /// Data exists share the same dictionary.
        /// </summary>
        public struct ViewModelResult
        {
            public Type OriginType;
            public Enum TriggeredActionType;
            public int Code;
            public bool Success;
            public Dictionary<string, object> Data;

            public static ViewModelResult New => new ViewModelResult();

            /// <summary>
            /// Mutates the value it is called on and returns a copy of it for chaining; an existing
            /// key is overwritten.
            /// </summary>
            public ViewModelResult AddData(string key, object value, bool cloneObject = true)
            {
                if(Data == null)
                {
                    Data = new Dictionary<string, object>();
                }

                if (Data.ContainsKey(key))
                {
                    Data[key] = value;
                }
                else
                {
                    Data.Add(key, value);
                }

                return this;
            }

            public bool HasDataForKey(string key) => Data != null && Data.ContainsKey(key);

            /// <summary>
            /// Missing key returns defaultValue. A stored null is cast to T, giving null for
            /// reference types and a NullReferenceException for non-nullable value types. The
            /// runtime type must equal T exactly, so reading a stored int as int? or object throws
            /// InvalidCastException.
            /// </summary>
            public T GetDataForKey<T>(string key, T defaultValue = default)
            {
                if (Data != null && Data.ContainsKey(key))
                {
                    if (Data[key] != null)
                    {
                        if (typeof(T) != Data[key].GetType())
                        {
                            throw new InvalidCastException($"Invalid cast of message data. Expected {typeof(T)} but got {Data[key].GetType()}");
                        }
                    }

                    return (T)Data[key];
                }
                else
                {
                    return defaultValue;
                }
            }
        }

        public class ViewModelMessage
        {
            public Type ReceivingType;

            public Dictionary<string, object> Data;

            /// <summary>
            /// False for both a null and an empty Data dictionary.
            /// </summary>
            public bool HasData => (Data?.Count ?? 0) != 0;

            /// <summary>
            /// Same rules as ViewModelResult.GetDataForKey: default on a missing key, exact type
            /// match required, and a stored null is cast to T.
            /// </summary>
            public T Get<T>(string key, T defaultValue = default)
            {
                if (Data != null && Data.ContainsKey(key))
                {
                    if (Data[key] != null)
                    {
                        if (typeof(T) != Data[key].GetType())
                        {
                            throw new InvalidCastException($"Invalid cast of message data. Expected {typeof(T)} but got {Data[key].GetType()}");
                        }
                    }

                    return (T)Data[key];
                }
                else
                {
                    return defaultValue;
                }
            }

            /// <summary>
            /// Stores the reference as given, so the receiver sees later changes to a mutable
            /// value; a repeated key overwrites the earlier value.
            /// </summary>
            public ViewModelMessage Add(string key, object value)
            {
                if (Data == null)
                {
                    Data = new Dictionary<string, object>();
                }

                if (Data.ContainsKey(key))
                {
                    Data[key] = value;
                }
                else
                {
                    Data.Add(key, value);
                }

                return this;
            }

            /// <summary>
            /// Stores a JSON round-trip copy, so later edits to the original do not reach the
            /// receiver; only what Json.NET serializes is kept.
            /// </summary>
            public ViewModelMessage AddCopy<T>(string key, T value)
            {
                if (Data == null)
                {
                    Data = new Dictionary<string, object>();
                }

                string json = JsonConvert.SerializeObject(value);
                T cloned = JsonConvert.DeserializeObject<T>(json);

                if (Data.ContainsKey(key))
                {
                    Data[key] = cloned;
                }
                else
                {
                    Data.Add(key, cloned);
                }

                return this;
            }

            public void Send()
            {
                // Throws ArgumentException if the receiver already has an unread message.
                ViewModelMessageController.SendMessage(this);
            }
        }

        /// <summary>
        /// Returning true removes the callback after it runs; returning false keeps it for later
        /// triggers.
        /// </summary>
        public delegate bool ViewModelCallback(ViewModelResult result);
        public delegate Task<bool> ViewModelAsyncCallback(ViewModelResult result);

        /// <summary>
        /// Empties messages and synchronous callbacks; async callbacks and parked view models are
        /// kept.
        /// </summary>
        public static void InitMessages()
        {
            Messages.Clear();
            Callbacks.Clear();
        }

        public static void AddCallback(Type type, Enum enumValueToTrigger, ViewModelCallback callback)
        {
            Dictionary<Enum, ViewModelCallback> d = null;

            if (Callbacks.ContainsKey(type))
            {
                d = Callbacks[type];
            }
            else
            {
                Callbacks.Add(type, new Dictionary<Enum, ViewModelCallback>());
                d = Callbacks[type];
            }

            // A second registration for the same action value replaces the first.
            if (d.ContainsKey(enumValueToTrigger))
            {
                d[enumValueToTrigger] = callback;
            }
            else
            {
                d.Add(enumValueToTrigger, callback);
            }
        }

        public static void AddAsyncCallback(Type type, Enum enumValueToTrigger, ViewModelAsyncCallback callback)
        {
            Dictionary<Enum, ViewModelAsyncCallback> d = null;

            if (AsyncCallbacks.ContainsKey(type))
            {
                d = AsyncCallbacks[type];
            }
            else
            {
                AsyncCallbacks.Add(type, new Dictionary<Enum, ViewModelAsyncCallback>());
                d = AsyncCallbacks[type];
            }

            // A second registration for the same action value replaces the first.
            if (d.ContainsKey(enumValueToTrigger))
            {
                d[enumValueToTrigger] = callback;
            }
            else
            {
                d.Add(enumValueToTrigger, callback);
            }
        }

        /// <summary>
        /// Keeps the per-type entry but empties it; async callbacks for the type are untouched.
        /// </summary>
        public static void ClearCallbacks(Type type)
        {
            if (Callbacks.ContainsKey(type))
            {
                Callbacks[type].Clear();
            }
        }

        public static void TriggerCallback(Type type, Enum enumValue, ViewModelResult result)
        {
            if (Callbacks.ContainsKey(type))
            {
                var m = Callbacks[type];

                if (m.ContainsKey(enumValue))
                {
                    var callback = m[enumValue];

                    if (callback != null)
                    {
                        // Sets the action value on this method's copy of the struct, so the
                        // callback sees which action fired while the caller's value is unchanged.
                        // Nothing runs when no callback is registered.
                        result.TriggeredActionType = enumValue;

                        if (callback(result))
                        {
                            // Removal after a true return makes the callback one-shot.
                            m.Remove(enumValue);
                        }
                    }
                }
            }
        }

        public static async Task TriggerAsyncCallback(Type type, Enum enumValue, ViewModelResult result)
        {
            if (AsyncCallbacks.ContainsKey(type))
            {
                var callbacks = AsyncCallbacks[type];

                if (callbacks.ContainsKey(enumValue))
                {
                    var callback = callbacks[enumValue];

                    if (callback != null)
                    {
                        result.TriggeredActionType = enumValue;

                        // The callback is awaited before removal, so a trigger arriving during the
                        // await still finds it registered.
                        if (await callback(result))
                        {
                            callbacks.Remove(enumValue);
                        }
                    }
                }
            }
        }

        public static void AddViewModel(ViewModel model)
        {
            if (_viewModels == null)
            {
                _viewModels = new Dictionary<Type, ViewModel>();
            }

            // Keys by concrete runtime type, so a later instance of the same type replaces the
            // parked one.
            var t = model.GetType();

            if (_viewModels.ContainsKey(t))
            {
                _viewModels[t] = model;
            }
            else
            {
                _viewModels.Add(t, model);
            }
        }

        public static T CreateViewModel<T>() where T : ViewModel, new()
        {
            var t = typeof(T);

            if(_viewModels != null && _viewModels.ContainsKey(t))
            {
                // Hands out a parked instance once and removes it; otherwise a new instance is
                // constructed, whose constructor consumes any pending message for T.
                var y = (T)_viewModels[t];
                _viewModels.Remove(t);
                return y;
            }

            return new T();
        }
    }
}
