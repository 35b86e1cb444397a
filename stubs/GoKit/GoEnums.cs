// Stand-in for GoKit (prime31's Unity tween library): the ease, loop and look-at choices,
// holding the values the game asks for.

public enum GoEaseType
{
	Linear,
}

public enum GoLoopType
{
	PingPong,		// every other iteration runs back from end to start
}

public enum GoLookAtType
{
	None,
}
