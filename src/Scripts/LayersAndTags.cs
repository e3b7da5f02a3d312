/// <summary>
/// Layer numbers as constants; playerLayer and clarkMechLayer both take Common.LAYER_CLARK, so they
/// are equal.
/// </summary>
static class LayersAndTags
{
	internal const int playerLayer = Common.LAYER_CLARK;
	internal const int clarkMechLayer = Common.LAYER_CLARK;
	internal const int clarkGrappleLayer = Common.LAYER_SONDEN;
	internal const int droneChildrenLayer = Common.LAYER_GUIDES;
}
