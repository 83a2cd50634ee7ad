/*
 * Generic wrappers for web request payloads (token, version, data) and replies (status, message,
 * single or array data).
 */
using UnityEngine;
using System;

public class SendDataPack<Type>
{
    public string userToken;
    public string version;
    public Type data;
}

public class DataPack<Type>
{
    public int status;
    public string message;
    public Type data;
}

public class ArrayDataPack<Type>
{
    public int status;
    public string msg;
    public Type[] data;
}
