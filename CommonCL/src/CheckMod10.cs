/*
 * Validates a digit string whose last character is a check digit. The digits before it are
 * weighted 3, 7, 1 in turn from the left and summed, and the last character must be the digit that
 * brings that sum up to a multiple of ten. A null or empty string fails, and so does a non-digit
 * before the last character.
 */
namespace CommonCL
{
    public class CheckMod10
    {
        public static bool IsValid(string sData)
        {
            int iMult = 1;              // indicates multiplier 3,7,1
            int iCalculatedCheckSum = 0;// calculated ckecksum
            char cLastChecksumNumber;   // last checksum number
            string sLastChecksumNumber; // last checksum as string

			// A single character is checked against a sum of 0, so only "0" passes.
			if (sData == null || sData.Length == 0)
				return false;

            // Loop through all digits except the checksum digit
            for (int i = 0; i < sData.Length - 1; i++)
            {
                // Only the characters before the check digit are tested here; the last character
                // can match only a digit anyway.
                if (sData[i] < '0' || sData[i] > '9')
                    return false;

                // The weights cycle 3, 7, 1 by position, so for "123" the body "12" sums to 1*3 +
                // 2*7 = 17.
                switch (iMult)
                {
                    case 1:
                        iCalculatedCheckSum += int.Parse(sData.Substring(i, 1)) * 3;
                        iMult = 2;
                        break;
                    case 2:
                        iCalculatedCheckSum += int.Parse(sData.Substring(i, 1)) * 7;
                        iMult = 3;
                        break;
                    case 3:
                        iCalculatedCheckSum += int.Parse(sData.Substring(i, 1)) * 1;
                        iMult = 1;
                        break;
                    default:
                        break;
                }
            }

            // get last checksum number to test
            sLastChecksumNumber = iCalculatedCheckSum.ToString();
            // The sum is never negative, so the last character of its decimal text is its units
            // digit; 17 gives '7'.
            cLastChecksumNumber = sLastChecksumNumber[sLastChecksumNumber.Length - 1];

            // Maps units digit d to (10 - d) % 10, so a sum of 17 needs '3' and "123" passes; a
            // sum ending in 0 needs '0'.
            switch( cLastChecksumNumber )
            {
                case '0' :   cLastChecksumNumber = '0'; break;
                case '1' :   cLastChecksumNumber = '9'; break;
                case '2' :   cLastChecksumNumber = '8'; break;
                case '3' :   cLastChecksumNumber = '7'; break;
                case '4' :   cLastChecksumNumber = '6'; break;
                case '5' :   cLastChecksumNumber = '5'; break;
                case '6' :   cLastChecksumNumber = '4'; break;
                case '7' :   cLastChecksumNumber = '3'; break;
                case '8' :   cLastChecksumNumber = '2'; break;
                case '9' :   cLastChecksumNumber = '1'; break;
            }

            // Compare to last checksum number
            if (sData[sData.Length - 1] == cLastChecksumNumber)
                return true;

            return false;
        }
    }
}
