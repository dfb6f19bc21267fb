using System;
using System.Collections.Generic;

// A batch of characters that WinAPrizePage gives away before the next batch.
[Serializable]
public class CharactersList
{
    public List<int> characters;
}
