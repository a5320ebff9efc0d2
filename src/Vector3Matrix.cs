using UnityEngine;

using System;

/**
*	Matriz de 2D de los Vector3 que se usarán en las animaciones,
*	tipo  [desde [A, B, C], hasta [E, F, G]]
*
*/
[System.Serializable]
public class Vector3Matrix{

	/// <summary>
	/// Rows may differ in length; indexes are not range-checked.
	/// </summary>
	public Vector3Row[] Matrix;

	/**
	*	Fila de la matriz, de tamaño indefinido y que contiene un array de unity.Vector3
	*/
	public virtual Vector3Row getElem(int x){
		return Matrix[x];
	}

	public virtual Vector3 getElemArray(int x, int y){
		return Matrix[x].getElem(y);
	}

	public virtual int getSize() {
		return Matrix.Length;
	}

	public virtual int getArraySize(int x) {
		return Matrix[x].getSize();
	}

	public virtual Vector3[] getArray(int x) {
		return Matrix[x].getArray();
	}



	/**
	'x' es una fila del array general e 'y' la posición en esa fila.
	'elem' es el nuevo elemento de esa fila que se quiere cambiar.
	*/
	public virtual void setElem(Vector3 elem, int x, int y) {
		Matrix[x].setElem(elem, y);
	}

}
