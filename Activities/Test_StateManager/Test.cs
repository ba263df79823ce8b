/*
 * Holds one test's name, starting state, executed and passed flags, and index.
 */
namespace Imagine.Activities.Test_StateManager {
public class Test {
	public string name;
	public int startState;
	public bool executed;
	public bool passed;
	public int index;
}
}
