/// <summary>
/// The table colour of each stage: ColorSample[level - 1, channel], channels R, G, B from 0 to 255
/// (GamePlayManager divides them by 255f). One row per stage, 280 in all. Every 40 stages take the
/// next base colour, and each stage within those 40 is a little darker than the one before.
/// </summary>
public static class ColorArray
{
    static readonly int[,] BaseColors =
    {
        { 34, 120, 60 },   // green
        { 30, 90, 140 },   // blue
        { 110, 50, 130 },  // purple
        { 150, 40, 50 },   // red
        { 170, 110, 30 },  // amber
        { 40, 120, 120 },  // teal
        { 60, 60, 70 },    // slate
    };

    public static readonly float[,] ColorSample = Build();

    static float[,] Build()
    {
        float[,] samples = new float[280, 3];
        for (int level = 0; level < 280; level++)
        {
            int band = level / 40;
            float shade = 1f - (level % 40) * 0.01f;
            for (int channel = 0; channel < 3; channel++)
            {
                samples[level, channel] = (float)System.Math.Round(BaseColors[band, channel] * shade);
            }
        }
        return samples;
    }
}
