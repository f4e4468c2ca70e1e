// Stand-in helper for the service stand-ins (Photon, PlayFab, Unity IAP, GameSparks): answers a service would send later run on the next frame, before Update, so the calling code returns first.
using System;
using System.Collections.Generic;
using UnityEngine;

internal static class NextFrame
{
    private static readonly List<Action> pending = new List<Action>();

    static NextFrame()
    {
        EngineLoop.PreUpdate += Flush;
        EngineLoop.Resetting += pending.Clear;
    }

    public static void Run(Action answer) { pending.Add(answer); }

    private static void Flush()
    {
        Action[] due = pending.ToArray();
        pending.Clear();
        foreach (Action answer in due)
        {
            try { answer(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
