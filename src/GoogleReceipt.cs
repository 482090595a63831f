/*
 * A serializable pair of a receipt's JSON text and its signature string.
 */
using System;

[Serializable]
public class GoogleReceipt
{
    public string json;

    public string signature;
}
