using System;
using System.Collections.Generic;
using UnityEngine;

// A set of sounds to try: background music, death, star, jump and chain, in that order.
[Serializable]
public class DebugSoundList
{
    public List<AudioClip> sounds;
}
