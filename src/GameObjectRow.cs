/*
 * Wraps one serializable GameObject array with indexed access. An index outside 0 to Length-1
 * throws IndexOutOfRangeException.
 */
using System;
using UnityEngine;

[System.SerializableAttribute()]
public class GameObjectRow {
    public GameObject[] GameObjectArray;
    
    public GameObjectRow() {}
    
    public virtual Int32 getSize() {
        return this.GameObjectArray.Length;
    }
    
    public virtual GameObject getElem(Int32 pos) {
        return this.GameObjectArray[pos];
    }
    
    /// <summary>
    /// Returns the stored array itself, so writes to the returned array change the row.
    /// </summary>
    public virtual GameObject[] getArray() {
        return this.GameObjectArray;
    }
    
    public virtual void setElem(GameObject elem, Int32 pos) {
        this.GameObjectArray[pos] = elem;
    }
}
