// Stand-in for the trading terminal's SDK: the host's link to the OMS, with an in-process OMS behind
// it. Records are kept as protobuf bytes, and every delivery is a new message read from them.
using System;
using System.Collections.Generic;
using System.IO;
using OmsProtos;
using ProtoBuf;

namespace NorenPlugin
{
    public class NorenApi
    {
        readonly List<byte[]> records = new List<byte[]>();
        readonly Dictionary<String, KeyValuePair<String[], NorenSubscriptionHandler>> subscribers =
            new Dictionary<String, KeyValuePair<String[], NorenSubscriptionHandler>>();

        public void Noren_AddToLog(String message, String category)
        {
            Console.WriteLine(category + ": " + message);
        }

        public void Publish(RedGetParamInput record)
        {
            MemoryStream stream = new MemoryStream();
            Serializer.Serialize(stream, record);
            byte[] bytes = stream.ToArray();
            records.Add(bytes);

            foreach (KeyValuePair<String[], NorenSubscriptionHandler> subscriber in new List<KeyValuePair<String[], NorenSubscriptionHandler>>(subscribers.Values))
            {
                subscriber.Value(Read(bytes), subscriber.Key);
            }
        }

        public Boolean Subscribe(String[] subkeys, NorenSubscriptionHandler callback)
        {
            subscribers[String.Join("|", subkeys)] = new KeyValuePair<String[], NorenSubscriptionHandler>(subkeys, callback);
            return true;
        }

        public void UnSubscribe(String[] subkeys)
        {
            subscribers.Remove(String.Join("|", subkeys));
        }

        public void SendRequest(IExtensible request, byte[] echoBack, NorenResponseHandler callback)
        {
            if (request is RedGetAllRequest == false)
            {
                return;
            }

            foreach (byte[] bytes in records.ToArray())
            {
                callback(Read(bytes), false, echoBack, bytes);
            }

            callback(null, true, echoBack, null);
        }

        static RedGetParamInput Read(byte[] bytes)
        {
            return Serializer.Deserialize<RedGetParamInput>(new MemoryStream(bytes));
        }
    }
}
