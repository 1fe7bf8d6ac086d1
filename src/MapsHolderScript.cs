using UnityEngine;

/// <summary>
/// The built-in levels in the map text: 20 campaign maps and 5 bonus arenas with their time
/// limits. Every room has walls, a ceiling, a back, the start at (2,2) and the exit trigger.
/// </summary>
public class MapsHolderScript : MonoBehaviour {
	
	public string[] campainMaps = new string[]{
		Room(20,8,0, F(1,19), 19,1, ""),
		Room(24,8,0, F(1,23), 23,1, M(-1,14,2,0,1,1)),
		Room(24,10,1, F(1,23)+P(8,1,9,1,0,1,10)+P(10,1,11,2,0,1,11)+P(12,1,23,3,0,1,12)+P(5,4,5,4,2,0,13,3), 23,4, ""),
		Room(24,8,2, F(1,9)+F(15,23)+Pit(10,14,-4,7,20)+P(10,-3,14,0,6,2,10), 23,1, T(2,8,1,11,10,-10000,-10000,"001")),
		Room(26,8,0, F(1,25)+P(14,1,14,7,4,2,10), 25,1, T(2,13,1,2,10,-10000,-10000)+M(-1,20,2,0,1,1)),
		Room(18,14,3, F(1,17)+P(8,7,17,7,0,3,10)+P(6,1,7,8,12,3,11), 17,8, M(-1,13,9,0,1,1)),
		Room(22,12,1, F(1,9)+F(12,21)+P(10,0,11,6,6,4,10)+P(12,6,21,6,0,1,11), 21,7, T(2,10,1,12,10,-10000,-10000)),
		Room(28,8,2, F(1,27)+P(14,1,14,7,0,2,10), 27,1, T(2,13,1,1,-1,20,2)+M(-1,22,2,0,0,1)),
		Room(30,8,0, F(1,29)+P(18,1,18,7,3,0,20)+P(16,2,16,2,1,0,21,4), 29,1, T(2,14,1,3,20,-10000,-10000)+T(3,16,1,4,20,-10000,-10000,"001")+M(-1,12,2,0,1,1)+M(-2,22,2,0,1,1)),
		Room(28,8,4, F(1,11)+F(15,27)+Pit(12,14,-3,8,20), 27,1, I(6,9,1)+M(-1,22,2,0,1,1)),
		Room(20,18,1, F(1,19)+P(4,4,8,4,0,1,10)+P(11,8,15,8,0,1,11)+P(4,14,10,14,0,1,12), 6,15, M(-1,13,10,0,1,1)+I(4,12,9)),
		Room(26,10,2, F(1,25)+P(6,1,19,2,7,5,10)+P(11,5,14,5,0,2,11), 25,1, M(-1,12,7,1,1,1)),
		Room(30,8,3, F(1,10)+F(20,29)+Pit(11,19,-4,9,20)+P(14,0,16,0,0,3,10), 29,1, I(5,8,1)+M(-1,24,2,0,1,1)),
		Room(30,8,0, F(1,29)+P(16,1,16,7,4,0,10), 29,1, T(2,15,1,5,10,-10000,-10000)+M(-1,9,2,0,1,1)+M(-2,23,2,0,1,1)),
		Room(30,10,4, F(1,29)+P(10,1,10,9,0,4,10)+P(20,1,20,9,0,4,11), 29,1, T(2,9,1,1,-1,13,2)+T(3,19,1,1,-1,23,2)+M(-1,16,2,2,1,1)),
		Room(20,14,1, F(1,19)+P(10,1,10,10,0,1,10)+P(9,1,9,11,12,1,11), 19,1, M(-1,15,2,0,1,1)),
		Room(32,8,2, F(1,31)+P(8,1,8,8,11,2,11)+P(21,0,21,7,5,2,10), 31,1, T(2,3,1,7,11,-10000,-10000)+T(3,19,1,10,10,-10000,-10000)+M(-1,10,2,0,1,1)+M(-2,18,2,2,1,1)+M(-3,26,2,0,1,1)),
		Room(30,12,0, F(1,9)+F(12,29)+P(10,0,11,6,6,0,10)+P(12,6,29,6,0,0,11)+P(20,7,20,11,4,2,12), 29,7, T(2,10,1,9,10,-10000,-10000)+I(0,16,7)+T(3,19,7,2,12,-10000,-10000,"001","1000")+M(-1,25,8,0,1,1)),
		Room(34,8,3, F(1,8)+F(13,20)+F(25,33)+Pit(9,12,-3,7,20)+Pit(21,24,-3,7,30)+P(7,1,7,8,11,3,40), 33,1, T(2,3,1,6,40,-10000,-10000)+M(-1,16,2,0,1,1)+M(-2,29,2,1,1,1)),
		Room(34,10,4, F(1,33)+P(12,1,12,9,4,4,10)+P(24,1,24,9,0,4,11), 33,1, T(2,11,1,2,10,-10000,-10000)+T(3,23,1,1,-1,28,2)+M(-1,17,2,0,1,1)+M(-2,21,5,1,1,1)+M(-3,30,2,0,1,1))
	};
	
	public string[] campainMapsNames = new string[]{
		"First Steps", "First Blood", "Stairs", "The Pool", "The Gate",
		"Ladder", "The Lift", "Portal", "Two of Them", "Lava Jump",
		"Tower", "Flooded Hall", "Acid Pit", "Guards", "Portal Maze",
		"Ladder Shaft", "Crowd", "Lift and Gate", "Gauntlet", "Last Stand"
	};
	
	public string[] bonusMaps = new string[]{
		Room(24,8,0, F(1,23), 23,1, M(-1,12,2,0,1,0)+M(-2,19,2,0,1,0)),
		Room(28,10,1, F(1,27)+P(8,4,12,4,0,1,10)+P(16,4,20,4,0,1,11), 27,1, M(-1,10,6,0,1,0)+M(-2,18,6,0,1,0)+M(-3,24,2,0,1,0)),
		Room(30,8,2, F(1,29)+P(10,1,20,2,7,5,10), 29,1, M(-1,12,4,1,1,0)+M(-2,18,4,1,1,0)+M(-3,25,2,0,1,0)),
		Room(30,12,3, F(1,29)+P(14,7,29,7,0,3,10)+P(12,1,13,8,12,3,11)+P(6,8,6,8,2,1,12,3), 29,1, M(-1,10,2,0,1,0)+M(-2,20,2,0,1,0)+M(-3,18,9,0,1,0)+M(-4,26,9,2,1,0)),
		Room(34,10,4, F(1,33)+P(20,1,20,9,4,4,10), 33,1, T(2,19,1,2,10,-10000,-10000)+M(-1,9,2,0,1,0)+M(-2,14,2,2,1,0)+M(-3,24,2,0,1,0)+M(-4,28,2,1,1,0)+M(-5,30,2,0,1,0))
	};
	
	public float[] bonusLevelTime = new float[]{90f, 120f, 150f, 180f, 240f};
	
	// Walls, ceiling and back of a w x h room, then its own panels, the start, the exit at (ex,ey)
	// and its own triggers and monsters.
	static string Room(int w, int h, int tex, string panels, int ex, int ey, string objects){
		return P(0,0,0,h,0,tex,1)+P(w,0,w,h,0,tex,2)+P(1,h,w-1,h,0,tex,3)+P(1,1,w-1,h-1,1,tex+1,4)
			+panels+"R,2,2,0;"+T(1,ex,ey,0,-1,-10000,-10000)+objects;
	}
	
	static string F(int x1, int x2){
		return P(x1,0,x2,0,0,0,100+x1);
	}
	
	// A pit under a floor gap from x1 to x2, its bottom at y, filled with liquid type (7 water,
	// 8 lava, 9 acid) up to a block below the floor.
	static string Pit(int x1, int x2, int y, int liquid, int id){
		return P(x1-1,y,x1-1,-1,0,0,id)+P(x2+1,y,x2+1,-1,0,0,id+1)+P(x1,y,x2,y,0,0,id+2)+P(x1,y+1,x2,-1,liquid,0,id+3);
	}
	
	// view: 0-2 blocks of 1, 2, 4 units, 3 an animation (tex 0 torch, 1 UFO), 4 a switch
	static string P(int x1, int y1, int x2, int y2, int type, int tex, int id, int view=0){
		return "P,"+x1+","+y1+","+x2+","+y2+","+type+","+tex+","+id+","+view+";";
	}
	
	// conds "100" on touch, "001" on the open button; keys: the four keys needed, "1000" the red one
	static string T(int id, int x, int y, int type, int targetId, int tpX, int tpY, string conds="100", string keys="0000"){
		return "T,"+id+","+x+","+y+","+type+","+conds+","+keys+","+targetId+","+tpX+","+tpY+";";
	}
	
	// A pick-up: type 0-3 a key, 4 fuel, 5 anti-acid, 6 anti-lava
	static string I(int type, int x, int y){
		return "I,"+type+","+x+","+y+";";
	}
	
	static string M(int id, int x, int y, int monsterType, int dir, int props){
		return "M,"+id+","+x+","+y+","+monsterType+","+dir+","+props+";";
	}
}
