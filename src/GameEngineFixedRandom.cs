/*
 * A deterministic pseudo-random generator shared through one lazily created instance. Every draw
 * advances a single linear congruential state, so the same Seed followed by the same calls
 * reproduces the same values.
 */
using UnityEngine;

public class GameEngineFixedRandom
{

	private long holdrand;

	private static GameEngineFixedRandom instance;
	public static GameEngineFixedRandom Instance {
		get {
			if( instance == null ) {
				instance = new GameEngineFixedRandom();
			}
			return instance;
		}
	}

	private GameEngineFixedRandom(){ 
		holdrand = 0;
	}

	public void	Seed(int Seed) { holdrand = Seed; }
	
	public int Random() {
		// Returns bits 16 to 30 of the new state, a value from 0 to 32767; from state 0 the first
		// value is 2531011 >> 16 = 38.
		long data = ( (holdrand = holdrand * 214013 + 2531011) >> 16 ) & 0x7fff;	
		return (int) data;
	}
	
	public int Random( int from, int to ) {
		if ( to <= from ) {
			// Still draws once, so the sequence advances as it would for any other call.
			Random();
			return from;
		} else {
			// The range is inclusive: Random(1, 6) from state 0 gives 1 + 38 % 6 = 3. Spans above
			// 32768 join two draws into 30 bits.
			return from + ( to - from + 1 > 0x8000 ? Random() << 15 | Random() : Random() ) % ( to - from + 1 );
		}
	}
	
	public float Random( float from, float to ) { 
		// Scaling by 10000 gives steps of 0.0001: Random(0.5f, 1.5f) picks an integer from 5000 to
		// 15000.
		from*=10000;
		to*=10000;
		int random = Random((int)from, (int)to);
		return random*0.0001f;
	}
	
	public bool RandomBool()
	{
		var val = Random();
		return (val % 2) == 1;
	}
	
	public bool RandomBool(int chance)
	{
		// chance is a percentage: 0 never returns true, and 100 or more always does.
		var val = Random(0, 99);
		return val < chance;
	}
	
}
