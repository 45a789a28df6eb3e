/// <summary>
/// Kind of an analytics event sent to the DSP event service; its name is the event's type field.
/// </summary>
public enum DSPEventType
{
	PoiEngagement,
	PoiImpression,
	AdEngagement,
	AdImpression,
}
