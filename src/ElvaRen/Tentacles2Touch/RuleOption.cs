/*
 * Serializable rule option with a selection weight, Chance, and two numbers for a rule to read.
 */
namespace ElvaRen.Tentacles2Touch
{
    [System.Serializable]
    public class RuleOption
    {
        public string Name;
        public float Chance;
        public float Value1;
        public float Value2;
    }
}
