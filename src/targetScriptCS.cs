using UnityEngine;
/// <summary>
/// Just a mono behaviour class
/// </summary>
public class targetScriptCS : MonoBehaviour {}
