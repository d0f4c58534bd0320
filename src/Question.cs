/*
 * Serializable question: multiline text and choices, an int answer, a Persian flag.
 */
using System;
using UnityEngine;

[Serializable]
public class Question
{
    [Multiline]
    public string context;	
    [Multiline]
    public string[] selections;
    public int answer;
	public bool IsInPersian = true;
}
