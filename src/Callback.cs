using System.Collections;

// Listener signatures for Messenger: Callback for plain listeners (AddListener/Broadcast),
// CoCallback for coroutine listeners (CoAddListener/CoBroadcast), with 0, 1 or 2 arguments.
public delegate void Callback();
public delegate void Callback<T>(T arg1);
public delegate void Callback<T, U>(T arg1, U arg2);

public delegate IEnumerator CoCallback();
public delegate IEnumerator CoCallback<T>(T arg1);
public delegate IEnumerator CoCallback<T, U>(T arg1, U arg2);

// dungeonManager.heroEvent
public delegate void eventDelegate();
