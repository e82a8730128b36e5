/*
 * A generic publish-subscribe registry: callbacks are stored per message type, and Notify calls
 * each callback registered for that type with the given data.
 */
using System.Collections.Generic;

namespace OBVATO
{
    public class Subjects<MessageType>
    {
        public delegate void Callback(MessageType msgType, object data);

        /// <summary>
        /// A list is created on the first Follow for a type and is never removed, so a type can map
        /// to an empty list.
        /// </summary>
        public Dictionary<MessageType, List<Callback>> msgMap;

        public Subjects()
        {
            this.msgMap = new Dictionary<MessageType, List<Callback>>();
        }

        public bool Follow(MessageType msgType, Callback callback)
        {
            if (callback == null)
            {
                return false;
            }
            List<Callback> callbackList = null;
            if (!msgMap.TryGetValue(msgType, out callbackList))
            {
                callbackList = new List<Callback>();
                msgMap.Add(msgType, callbackList);
            }
            // There is no duplicate check, so a callback followed twice is called twice per
            // Notify.
            callbackList.Add(callback);

            return true;
        }

        public bool Unfollow(MessageType msgType, Callback callback)
        {
            if (callback == null)
            {
                return false;
            }
            List<Callback> callbackList = null;
            if (!msgMap.TryGetValue(msgType, out callbackList))
            {
                return false;
            }
            // Removes one occurrence and returns true even when the callback was not in the list.
            callbackList.Remove(callback);

            return true;
        }

        public void Notify(MessageType msgType, object data = null)
        {
            List<Callback> callbackList = null;
            if (!msgMap.TryGetValue(msgType, out callbackList))
            {
                return;
            }
            if (callbackList.Count == 0)
            {
                return;
            }

            // Iterating over a copy lets callbacks follow or unfollow during a notification
            // without breaking the loop; such changes take effect from the next Notify.
            foreach (Callback callback in callbackList.ToArray())
            {
                callback(msgType, data);
            }
        }
    }
}
