/*
 * Declares a component whose empty Start gives it no behaviour of its own.
 */
using UnityEngine;

public class CBSkullManager : MonoBehaviour {
  void Start() {
  }
}
