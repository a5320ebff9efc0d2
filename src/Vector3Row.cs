using UnityEngine;

using System;

/**
	Fila que contiene un array de unity.Vector3, para ser usada en un array bidimensional
*/
[System.Serializable]
public class Vector3Row {



	/// <summary>
	/// Serialized array; indexes are not range-checked.
	/// </summary>
	public Vector3[] Vector3Array;

	public virtual int getSize() {
		return Vector3Array.Length;
	}

	public virtual Vector3 getElem(int pos) {
		return Vector3Array[pos];
	}

	public virtual Vector3[] getArray() {
		return Vector3Array;
	}

	/**
	'pos' es la posición en la fila.
	'elem' es el nuevo elemento de esa fila que se quiere cambiar.
	*/
	public virtual void setElem(Vector3 elem, int pos) {
		Vector3Array[pos] = elem;
	}
}
