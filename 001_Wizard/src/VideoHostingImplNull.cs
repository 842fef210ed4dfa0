/*
 * Derives from VideoHostingImplBase without adding or overriding any members.
 */
using UnityEngine;

public class VideoHostingImplNull : VideoHostingImplBase
{

}
