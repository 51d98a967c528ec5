// Stands in for DaikonForge VoIP: the voice data types, a microphone that hears nothing and the
// recorder that turns what it hears (silence, one frame a fixed step) into voice packets and plays
// packets back.
using System.Collections.Generic;
using UnityEngine;

namespace DaikonForge.VoIP
{
	/// <summary>
	/// A large array of samples.
	/// </summary>
	public class BigArray<T>
	{
		private readonly T[] m_Items;

		public BigArray(int length)
		{
			m_Items = new T[length];
		}

		public int Length
		{
			get { return m_Items.Length; }
		}

		public T this[int index]
		{
			get { return m_Items[index]; }
			set { m_Items[index] = value; }
		}
	}

	/// <summary>
	/// One encoded frame of voice.
	/// </summary>
	public struct VoicePacketWrapper
	{
		public ulong Index;
		public int Frequency;
		public byte[] RawData;

		public VoicePacketWrapper(ulong index, int frequency, byte[] rawData)
		{
			Index = index;
			Frequency = frequency;
			RawData = rawData;
		}
	}

	/// <summary>
	/// The device's microphone; there is no input.
	/// </summary>
	public class MicrophoneInputDevice : MonoBehaviour
	{
	}

	public class VoiceRecording : MonoBehaviour
	{
		/// <summary>The microphone's rate; each fixed step of speaking yields one encoded frame.</summary>
		private const int Frequency = 8000;
		/// <summary>An encoded frame of 20 ms at that rate.</summary>
		private const int FrameBytes = 20;
		private bool m_Speaking;
		private ulong m_Index;
		private List<VoicePacketWrapper> m_Recorded = new List<VoicePacketWrapper>();
		private readonly List<VoicePacketWrapper> m_Played = new List<VoicePacketWrapper>();

		public bool Speaking
		{
			get { return m_Speaking; }
		}

		public void ResetMicrophone()
		{
			m_Recorded = new List<VoicePacketWrapper>();
		}

		/// <summary>
		/// Starts recording; the packets the microphone yields gather until Stop.
		/// </summary>
		public void Speak()
		{
			m_Speaking = true;
		}

		/// <summary>
		/// While speaking, the microphone's frame of this step is recorded; it hears nothing, so
		/// the frame is silence.
		/// </summary>
		void FixedUpdate()
		{
			if (m_Speaking)
				m_Recorded.Add(new VoicePacketWrapper(m_Index++, Frequency, new byte[FrameBytes]));
		}

		/// <summary>
		/// Ends recording and returns the packets recorded since the microphone was reset.
		/// </summary>
		public List<VoicePacketWrapper> Stop()
		{
			m_Speaking = false;
			List<VoicePacketWrapper> _Recorded = m_Recorded;
			m_Recorded = new List<VoicePacketWrapper>();
			return _Recorded;
		}

		public void ResetAudioPlayer()
		{
			m_Played.Clear();
		}

		/// <summary>
		/// Hands a packet to the audio player, which keeps what it was given.
		/// </summary>
		public void Play(VoicePacketWrapper packet)
		{
			m_Played.Add(packet);
		}
	}
}
