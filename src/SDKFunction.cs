/*
 * Declares an empty singleton class; it adds no members to Singleton<SDKFunction>.
 */
using Newtonsoft.Json;
using UnityEngine;

public class SDKFunction : Singleton<SDKFunction>
{
}
