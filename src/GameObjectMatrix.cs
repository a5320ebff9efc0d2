/*
 * A serializable jagged grid of GameObjects. x selects a row and y selects an element in that row,
 * and each call is passed to the row. Rows may differ in length, so getSize counts rows and
 * getArraySize counts the elements of a single row.
 */
using System;
using UnityEngine;

[System.SerializableAttribute()]
public class GameObjectMatrix {
    public GameObjectRow[] Matrix;
    
    public GameObjectMatrix() {}
    
    public virtual GameObject getElem(Int32 x, Int32 y) {
        return this.Matrix[x].getElem(y);
    }
    
    public virtual Int32 getSize() {
        return this.Matrix.Length;
    }
    
    public virtual Int32 getArraySize(Int32 x) {
        return this.Matrix[x].getSize();
    }
    
    public virtual GameObject[] getArray(Int32 x) {
        return this.Matrix[x].getArray();
    }
    
    public virtual void setElem(GameObject elem, Int32 x, Int32 y) {
        this.Matrix[x].setElem(elem, y);
    }
}
