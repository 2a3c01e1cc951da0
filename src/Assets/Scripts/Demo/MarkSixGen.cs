/*
 * Builds 49 numbered balls from two parallel count tables, orders them by the times count, and
 * deals the first 42 into seven bets of six that are printed to the log. The order Sort leaves
 * decides which balls land in which bet. Each bet reorders its own balls by number only when it is
 * printed.
 */
using UnityEngine;

public class MarkSixGen : MonoBehaviour {
	public MarkSixBall[] m_Balls;
	public MarkSixBet[] m_Bets;
	void Awake()
	{
		// Both tables need at least 49 entries, one per ball, indexed by ball number minus one.
		int[] dates = { 5, 47, 2, 21, 22, 4, 7, 6, 12, 7, 21, 6, 0, 5, 2, 11, 3, 2, 0, 12, 4, 1, 17, 11, 0, 0, 26, 5, 0, 0, 1, 12, 4, 26, 1, 1, 8, 11, 0, 4, 2, 10, 10, 18, 2, 14, 1, 5, 2, };
		int[] times = { 249, 233, 225, 246, 240, 257, 244, 226, 269, 270, 232, 224, 246, 246, 232, 222, 248, 231,207,231,227,273,220,244,209,231,215,238,233,245,244,219,231,231,241,230,235,236,232,240,240,243,230,207,230,209,230,253,263, };
		m_Balls = new MarkSixBall[49];
		for(int i=0;i<m_Balls.Length;i++){
			m_Balls[i] = new MarkSixBall(i + 1,dates[i],times[i]);
		}
		// Must run before dealing, since bets take balls in array order.
		Sort();
		m_Bets = new MarkSixBet[7];
		int bi=0;
		// Seven bets of six use 42 balls, so the last seven balls in sorted order are never dealt.
		for(int i=0;i<7;i++){
			m_Bets[i] = new MarkSixBet();
			for(int j=0;j<6;j++){
				m_Bets[i].MarkBall(m_Balls[bi]);
				bi++;
			}
			print(m_Bets[i]);
		}
	}
	
	/// <summary>
	/// Compares every ordered pair and swaps when ball i has more times than ball j, or equal times
	/// and fewer dates. This leaves the highest times first, so a ball with 273 ends ahead of one
	/// with 270, and ties put the smaller dates first.
	/// </summary>
	private void Sort(){
		for(int i=0;i<m_Balls.Length;i++){
			for(int j=0;j<m_Balls.Length;j++){
				if(i == j || m_Balls[i].times < m_Balls[j].times){
					continue;
				}else if(m_Balls[i].times > m_Balls[j].times){
					MarkSixBall ball=m_Balls[i];
					m_Balls[i] = m_Balls[j];
					m_Balls[j] = ball;
				}else if(m_Balls[i].times == m_Balls[j].times && m_Balls[i].dates < m_Balls[j].dates){
					MarkSixBall ball=m_Balls[i];
					m_Balls[i] = m_Balls[j];
					m_Balls[j] = ball;
				}
			}
		}
	}
}
[System.Serializable]
public class MarkSixBet{
	public MarkSixBall[] m_Balls;
	private int m_MarkedCount;
	public MarkSixBet(){
		m_Balls = new MarkSixBall[6];
		m_MarkedCount=0;
	}
	
	public void MarkBall(MarkSixBall ball){
		// Balls offered after the sixth are ignored.
		if(m_MarkedCount < 6){
			m_Balls[m_MarkedCount] = ball;
			m_MarkedCount++;
		}
	}
	
	/// <summary>
	/// Uses the same all-pairs pattern but swaps when ball i has the smaller number, which leaves
	/// the marked balls in ascending number order.
	/// </summary>
	private void Sort(){
		for(int i=0;i<m_MarkedCount;i++){
			for(int j=0;j<m_MarkedCount;j++){
				if(i == j){
					continue;
				}else if(m_Balls[i].num < m_Balls[j].num){
					MarkSixBall ball=m_Balls[i];
					m_Balls[i] = m_Balls[j];
					m_Balls[j] = ball;
				}
			}
		}
	}
	
	public override string ToString ()
	{
		// Sorts the stored balls in place, so printing also changes the order seen in m_Balls;
		// output looks like "[MarkSixBet] ( 3,7,12,20,31,45 )".
		Sort();
		string s = string.Empty;
		for(int i = 0 ; i < m_MarkedCount ; i ++){
			s += m_Balls[i].name;
			if( i + 1 < m_MarkedCount){
				s += ",";
			}
		}
		return "[MarkSixBet] ( "+s+" )";
	}
}

[System.Serializable]
public class MarkSixBall{
	public string name;
	public int num;
	public int dates;
	public int times;
	public MarkSixBall(int num,int dates,int times){
		this.name = num.ToString();
		this.num = num;
		this.dates = dates;
		this.times = times;
	}
}
