/*
 * Log levels from Log to Exception, backed by int values 0 to 6.
 */
using System;
using UnityEngine;
using AOT;

namespace welvabex
{
    //日志打印优先级
    public enum LogPriority:int
    {
        Log,
        Debug,
        Info,
        Warn,
        Assert,
        Error,
        Exception
    }
}
