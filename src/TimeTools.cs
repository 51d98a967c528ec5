/*
 * Logs a start message when constructed or when Play is called. Stop logs the label with the
 * seconds elapsed since the latest Play, measured with DateTime.Now.
 */
using System;

public class TimeTools {

	private string m_Str_Info;
	private DateTime m_StartDT;

	public TimeTools(string iStr){
		Play(iStr);
	}

	public void Play(string iStr){
		m_Str_Info = iStr;
		m_StartDT = DateTime.Now;
		string _st = string.Format("Start {0}",m_Str_Info);
		D.Log( _st );
	}

	public void Stop(){
		TimeSpan _ts = DateTime.Now - m_StartDT;
		string _st = string.Format("End {0} UseTime = {1}", m_Str_Info, _ts.TotalSeconds.ToString() );
		D.Log( _st );
	}

}
