/*
 * Holds string constants for log messages, such as the prefix for a failed model load.
 */
using LightBlock;
using UnityEngine;

public class LogDefine
{
    public const string MODELLOAD = "Model Load Faile:";
    public const string MODEL = "";
}
