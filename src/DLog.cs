/*
 * Static helpers write a log line only when the caller's flag is true. The line is formatted as
 * "Type - [ Method < message > ] " from the reflected method, and the tagged overload inserts " |
 * tag" after the message.
 */
using System;
using System.Reflection;
using UnityEngine;

[System.SerializableAttribute()]
public class DLog : BaseGameObjectScript {

    public DLog() {}
    
    public static void l(string message, MethodBase methodBase, bool loggingEnabled) {
        if (loggingEnabled) {
            Debug.Log(methodBase.ReflectedType + " - [ " + methodBase.Name + " < " + message
                + " >" + " ] ");
        }
    }
    
    public static void l(string message, string tag, MethodBase methodBase, bool loggingEnabled) {
        if (loggingEnabled) {
            Debug.Log(methodBase.ReflectedType + " - [ " + methodBase.Name + " < " + message
                + " | "+tag+" >"
                + " ] ");
        }
    }
}
