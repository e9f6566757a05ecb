using System;

/// <summary>
/// An int kept in memory only masked with a random key (a new key on every write), with a check
/// copy; a value changed from outside reads as 0.
/// </summary>
public class GameEngineValueSecure
{
	static Random random = new Random();

	int key;
	int masked;
	int check;

	public GameEngineValueSecure()
	{
		Value = 0;
	}

	public int Value
	{
		get
		{
			int value = masked ^ key;
			if ((value ^ ~key) != check)
				return 0;
			return value;
		}

		set
		{
			key = random.Next(int.MinValue, int.MaxValue);
			masked = value ^ key;
			check = value ^ ~key;
		}
	}
}
