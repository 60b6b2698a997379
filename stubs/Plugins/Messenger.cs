// Stand-in for the Advanced C# Messenger (named messages with no or one argument): a plain stand-in written from the game's calls.
using System;
using System.Collections.Generic;

public delegate void Callback();
public delegate void Callback<T>(T arg);

public static class Messenger
{
	static readonly Dictionary<string, Delegate> table = new Dictionary<string, Delegate>();

	// A level load forgets every listener, as the original library does.
	static Messenger()
	{
		UnityEngine.Host.LevelLoading += () => table.Clear();
	}

	public static void AddListener(string name, Callback handler) { Add(name, handler); }
	public static void AddListener<T>(string name, Callback<T> handler) { Add(name, handler); }
	public static void RemoveListener(string name, Callback handler) { Remove(name, handler); }
	public static void RemoveListener<T>(string name, Callback<T> handler) { Remove(name, handler); }

	public static void Broadcast(string name)
	{
		Callback c = Find<Callback>(name);
		if (c != null) c();
	}

	public static void Broadcast<T>(string name, T arg)
	{
		Callback<T> c = Find<Callback<T>>(name);
		if (c != null) c(arg);
	}

	static void Add(string name, Delegate handler)
	{
		Delegate d;
		table.TryGetValue(name, out d);
		if (d != null && d.GetType() != handler.GetType())
			throw new InvalidOperationException("Messenger: listener for \"" + name + "\" is a " + handler.GetType() + ", the others are " + d.GetType());
		table[name] = Delegate.Combine(d, handler);
	}

	static void Remove(string name, Delegate handler)
	{
		Delegate d;
		// A name with no listeners or a mismatched type is silently ignored here. The Advanced C#
		// Messenger throws a ListenerException instead.
		if (!table.TryGetValue(name, out d) || d == null || d.GetType() != handler.GetType()) return;
		d = Delegate.Remove(d, handler);
		if (d == null) table.Remove(name); else table[name] = d;
	}

	// The listeners of name (null if none); listeners of another signature are an error.
	static D Find<D>(string name) where D : Delegate
	{
		Delegate d;
		if (!table.TryGetValue(name, out d) || d == null) return null;
		D c = d as D;
		if (c == null)
			throw new InvalidOperationException("Messenger: \"" + name + "\" broadcast as " + typeof(D) + ", its listeners are " + d.GetType());
		return c;
	}
}
