/// <summary>
/// Lazily creates one shared record of finished, won and failed flags; all start false, and Reset
/// clears them again.
/// </summary>
public class LevelState
{
	public bool finished;
	public bool won, failed;

	static LevelState()
	{
		
	}
	
	private LevelState()
	{
		Reset();
	}

	static LevelState instance=null;
	
	public static LevelState Instance
	{
		get
		{
			if(instance==null){
				instance=new LevelState();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Nothing here ties the flags together, so callers must set finished alongside won or failed.
	/// </summary>
	public void Reset(){
		won=false;
		failed=false;
		finished=false;
	}
}
