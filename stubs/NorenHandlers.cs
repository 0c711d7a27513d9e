// Stand-in for the trading terminal's SDK: the callbacks of requests and subscriptions to the OMS.
using System;
using ProtoBuf;

namespace NorenPlugin
{
    public delegate void NorenResponseHandler(IExtensible Response, Boolean IsEndofResp, byte[] EchoBack, byte[] Payload);

    public delegate void NorenSubscriptionHandler(IExtensible Response, String[] subkey);
}
