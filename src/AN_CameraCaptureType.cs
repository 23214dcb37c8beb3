/// <summary>
/// Two capture modes for camera results: Thumbnail is 0 and FullSizePhoto is 1.
/// </summary>
public enum AN_CameraCaptureType {
  Thumbnail =0,
  FullSizePhoto =1
}
