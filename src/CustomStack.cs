/*
 * A list-backed last-in-first-out stack whose Pop and Peek return null when it is empty instead of
 * throwing.
 */
using UnityEngine;
using System.Collections.Generic;

public class CustomStack<T> where T : class
{
	private List<T> s = new List<T>();
	
	public void Push(T item)
	{
		s.Add(item);
	}
	
	public T Pop()
	{
		if (s.Count > 0) 
		{
			T item = s[s.Count - 1];
			s.RemoveAt(s.Count - 1);
			return item;
		}
		else return null;
	}
	
	public T Peek()
	{
		if (s.Count > 0) 
		{
			return s[s.Count - 1];
		} 
		else return null;
	}
	
	public void Remove(T i)
	{
		// Removes the last reference-equal entry. The item must be present, because a -1 index
		// makes RemoveAt throw.
		s.RemoveAt(s.FindLastIndex(j => j == i));
	}
	
	public int Count { get { return s.Count; } }
}
