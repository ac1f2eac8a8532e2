namespace CommonCL
{
    /// <summary>
    /// Luhn check: the rightmost digit is the check digit.
    /// </summary>
    public class Mod10
    {
        // modulus 10 validation
        // checks a number against the traditional mod10 algo

        public static bool IsValid(string s)
        {
            // Null, empty, or any non-digit character makes the number invalid.
            if (s == null || s.Length == 0)
                return false;

            int[] data = new int[s.Length];
            int sum = 0;

            // chomp out each digit
            for (int i = 0; i < s.Length; i++)
            {
                if (!char.IsDigit(s[i]))
                    return false;

                data[i] = System.Convert.ToInt32(s[i].ToString());
            }

            // multiply alternate digits by 2 and keep them in the 0-9 range (subtract 9 if > 9)
            for (int i = data.Length - 2; i >= 0; i -= 2)
            {
                // Starting from the second digit from the right. For example, 79927398713 sums to
                // 70, so it is valid.
                data[i] = data[i] * 2;
                if (data[i] > 9)
                    data[i] = data[i] - 9;
            }

            // sum the digits
            for (int i = 0; i < data.Length; i++)
                sum += data[i];

            // not mod10 compliant if the sum % 10 != 0
            if ((sum % 10) != 0)
                return false;

            return true;
        }
    }
}
