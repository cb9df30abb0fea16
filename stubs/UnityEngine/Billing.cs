// Stand-in for the billing service behind the app's Android activity: it takes no payment. A payment the game starts on the
// activity ("Pay") is answered unpaid on the next frame, as the Java side answers: a message to the game's native bridge
// object, AndroidNative.OnTransactionFailed with ret -2 (the payment failed), so nothing is delivered.
using System;

namespace UnityEngine
{
    static class Billing
    {
        internal static void Call(string method)
        {
            if (method != "Pay") return;
            Action answer = null;
            answer = () =>
            {
                EngineLoop.FrameStart -= answer;
                GameObject bridge = GameObject.Find("AndroidNative");
                if (bridge != null) bridge.SendMessage("OnTransactionFailed", "{\"ret\":-2}", SendMessageOptions.DontRequireReceiver);
            };
            EngineLoop.FrameStart += answer;
        }
    }
}
