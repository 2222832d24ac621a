/*
 * Serializable per-level record of the score that completes it.
 */
using System;

[Serializable]
public class LevelGameData
{
    // complete score
    public int m_CompleteScore = 0;
}
