/*
 * Static registry that broadcasts a message to each registered receiver; registering twice is
 * ignored and deregistering an absent item does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MsgFacade {
    private static List<MsgRegister> registers = new List<MsgRegister> ();
    public static void Register (MsgRegister item) {
        if (registers.Contains (item))
            return;
        registers.Add (item);
    }
    public static void DeRegister (MsgRegister item) {
        if (!registers.Contains (item))
            return;
        registers.Remove (item);
    }
    public static void SendMsg (MsgType msgType, object body = null) {
        // Walks backwards so removing a null entry at i does not shift the entries still to be
        // visited.
        for (int i = registers.Count - 1;        i >= 0;        i--) {
            if(registers[i] != null)
                 registers[i].HandMsg(msgType, body);
            else
                registers.RemoveAt(i);
        }
    }
}
