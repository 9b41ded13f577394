// Stand-ins for GoKit's enums.
public enum GoEaseType { Linear, QuadOut, SineOut, BackInOut }

public enum GoTweenState { Running, Complete, Destroyed }
