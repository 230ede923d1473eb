/*
 * A pair of plain strings, code and data.
 */
using UnityEngine;

public struct ResultObj{
    public string code;
    public string data;
}
