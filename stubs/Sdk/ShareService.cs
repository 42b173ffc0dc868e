// Stand-in for the share SDK (namespace ShareSdk): logs the share and reports it sent.
using System;
using UnityEngine;

namespace ShareSdk
{
    public static class ShareService
    {
        public static void Share(string title, string text, Action<bool> done)
        {
            Debug.Log("[Share] " + title + ": " + text + " -> sent");
            if (done != null) done(true);
        }
    }
}
