/*
 * Voice chat contracts: a codec that turns raw PCM into encoded frames and back, a player that
 * buffers decoded audio, and a per-mode frequency source.
 */
namespace DaikonForge.VoIP
{
	public delegate void AudioBufferReadyHandler(BigArray<float> newData, int frequency);

	public enum FrequencyMode
	{
		Narrow = 0,
		Wide = 1,
		UltraWide = 2,
	}

	public interface IAudioCodec
	{
		void OnAudioAvailable(BigArray<float> rawPCM);
		/// <summary>
		/// The result is nullable, so callers must handle null.
		/// </summary>
		VoicePacketWrapper? GetNextEncodedFrame(int frequency);
		BigArray<float> DecodeFrame(VoicePacketWrapper data);
		BigArray<float> GenerateMissingFrame(int frequency);
	}

	public interface IAudioPlayer
	{
		bool PlayingSound { get; }
		void SetSampleRate(int sampleRate);
		void BufferAudio(BigArray<float> audioData);
	}

	public interface IFrequencyProvider
	{
		int GetFrequency(FrequencyMode mode);
	}
}
