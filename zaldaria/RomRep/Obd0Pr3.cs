/*
 * Offers the same feature set as JdmPw0 for another engine computer type, with its own header
 * signature, RPM and stock setup, and byte offsets. Several of its patterns differ from JdmPw0's
 * only in a byte or two. Code-level control is absent: disableCodes writes nothing, and
 * isCodesDisabled and isCodeBitDisabled return -1. isCodeBitDisable and codeBitDisable return 0,
 * so every code reads as unsupported.
 */
namespace RomRep
{
	public class Obd0Pr3 : RomRep.VT0Ecu
	{
		public Obd0Pr3()
		{
		}

		/// <summary>
		/// Calls the base constructor directly with the "PR3-93" label. Unlike JdmPw0, there is no
		/// protected constructor for a subclass, and celvecloc is not set here.
		/// </summary>
		public Obd0Pr3(byte[] rom, int size) : base(rom, size, "PR3-93")
		{
			// Uses the same three RPM addresses as JdmPw0; only the last argument differs, 8 here
			// against 4 there.
			setupRpm(0x5060, 0x5062, 0x5064, 8);
			setupStock(16, 0x4000);
		}

		/// <summary>
		/// Uses the same ten-byte comparison at position 0 as JdmPw0.validate. The signatures
		/// differ at byte 2 (0x8b against 0x6a), so no header can match both.
		/// </summary>
		public static bool validate(byte[] h)
		{
			return isHeader(h, 0, new int[] { 0x4c, 0x00, 0x8b, 0x10, 0x8b, 0x10, 0x8b, 0x10, 0x42, 0x11 });
		}

        public override void disableChecksum(bool disable)
        {
            disableChecksumAt(8695,disable);
        }
        public override void disableOxygenSensors(bool disable)
        {
            disableOxygenSensorsAt(12622,disable);
        }
        public override void disable2ndOxygenSensor(bool disable)
        {
            // 0x3116 is 12566 in decimal, and is2ndOxygenSensorDisabled passes the same value.
            disable2ndOxygenSensorAt(0x3116,disable);
        }
        public override void setLaunchRpm(int val)
        {
            setLaunchRpmAt(14834,val);
        }
        public override void setLaunchSpeed(int val)
        {
            setLaunchSpeedAt(14834,val);
        }
        /// <summary>
        /// Follows the same layout as JdmPw0.enableLaunch: three bytes at 3701 and a 21-byte block
        /// at 14834, which is filled with 0xff when disabled. Bytes 7 and 10 of the block and the
        /// second byte at 3701 differ from the JdmPw0 values.
        /// </summary>
        public override void enableLaunch(bool enable)
        {
            int offset = 3701;
            if(enable)
            {
                setByte(offset ,0x32);
                setByte(offset+1 ,0xf2);
                setByte(offset+2 ,0x39);
                offset = 14834;
                setByte(offset , 0xc5);
                setByte(offset+1 ,0xcb);
                setByte(offset+2 ,0xc0);
                setByte(offset+3 , 0x0a);
                setByte(offset+4 ,0xc8);
                setByte(offset+5 ,0x0b);
                setByte(offset+6 ,0x67);
                setByte(offset+7 ,0x02);
                setByte(offset+8 ,0x02);
                setByte(offset+9 ,0xc5);
                setByte(offset+10 ,0xf6);
                setByte(offset+11 , 0x2f);
                setByte(offset+12 ,0xc8);
                setByte(offset+13 ,0x03);
                setByte(offset+14 ,0x86);
                setByte(offset+15 ,0x01);
                setByte(offset+16 ,0x00);
                setByte(offset+17 ,0xc5);
                setByte(offset+18 ,0x24);
                setByte(offset+19 ,0x2c);
                setByte(offset+20 ,0x01);
            }else
            {
                // offset is still 3701 here, because only the enable branch moves it to 14834.
                setByte(offset ,0xc5);
                setByte(offset+1 ,0x24);
                setByte(offset+2 ,0x2c);
                int end =14834;
                for(int i=end;i<(end+0x15);i++)
                {
                    setByte(i,0xff);
                }
            }


        }
        /// <summary>
        /// Two two-byte sites, 3667 and 3677, change together; isSpeedLimiterDisabled reads back
        /// only 3667.
        /// </summary>
        public override void disableSpeedLimiter(bool disable)
        {
            int offset = 3667;

            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                offset = 3677;
                setByte(offset,0x02);
                setByte(offset+1,0x00);
            }else
            {
                setByte(offset,0xCA);
                setByte(offset+1,0x03);
                offset = 3677;
                setByte(offset,0xE0);
                setByte(offset+1,0x03);
            }

        }
        /// <summary>
        /// Three bytes at 3258 to 3260, directly after the temp check's pair at 3256 to 3257.
        /// </summary>
        public override void disableVssCheck(bool disable)
        {
            int offset = 3258;
            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                setByte(offset+2,0x00);
            }else
            {
                setByte(offset,0xDB);
                setByte(offset+1,0x29);
                setByte(offset+2,0x0E);
            }
        }
        public override void disableTempCheck(bool disable)
        {
            int offset = 3256;
            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
            }else
            {
                setByte(offset,0xCD);
                setByte(offset+1,0x11);
            }
        }
        /// <summary>
        /// Three sites: two bytes at 2263, two at 3250 and three at 0x23f8 (9208). The restore
        /// branch starts at 2263, because offset is unchanged until its first reassignment.
        /// </summary>
        public override void disablePsCheck(bool disable)
        {
            int offset = 2263;
            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                offset = 3250;
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                offset = 0x23f8;
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                setByte(offset+2,0x00);
            }else
            {
                setByte(offset,0xCA);
                setByte(offset+1,0x13);
                offset = 3250;
                setByte(offset,0xCA);
                setByte(offset+1,0x17);
                offset = 0x23f8;
                setByte(offset,0xC4);
                setByte(offset+1,0x2D);
                setByte(offset+2,0x3F);
            }
        }
        public override void disableCelCheck(bool disable)
        {
            int offset = 3236;
            disableCelCheckAt(offset, disable);
        }

        public override void disableKnockSensor(bool disable)
        {
            // The offsets are in hex: 0x8f9 is 2297, 0xb4d is 2893 and 0x1334 is 4916.
            // isKnockSensorDisabled reads only the first.
            disableKnockSensorAt(0x8f9, 0xb4d, 0x1334, disable);
        }
  
        /// <summary>
        /// Left empty, so calling it changes no bytes; isCodesDisabled answers -1 to match.
        /// </summary>
        public override void disableCodes(bool disable)
        {

        }
		public override int getLaunchRpm()
        {
            int retval = getLaunchRpmAt(14834);
            return retval;
        }
        public override int getLaunchSpeed()
        {
            int retval = getLaunchSpeedAt(14834);
            return retval;
        }
        public override int isSpeedLimiterDisabled()
        {
            int retval = isSpeedLimiterDisabledAt(3667);
            return retval;
        }
    
        public override int isVssCheckDisabled()
        {
            int retval = isVssCheckDisabledAt(3258);
            return retval;
        }
        
        public override int isTempCheckDisabled()
        {
            int retval = isTempCheckDisabledAt(3256);
            return retval;
        }
        
        public override int isCelCheckDisabled()
        {
            int retval = isCelCheckDisabledAt(3236);
            return retval;
        }
        
        public override int isPsCheckDisabled()
        {
            int retval = isPsCheckDisabledAt(2263);
            return retval;
        }
        public override int isLaunchDisabled()
        {
            int retval = isLaunchDisabledAt(14834);
            return retval;
        }
       public override int isKnockSensorDisabled()
        {
            int retval = isKnockSensorDisabledAt(0x8f9);
            return retval;
        }
        public override int isCodesDisabled()
        {
            int retval = -1;
            return retval;
        }
       
        public override int is2ndOxygenSensorDisabled()
        {
            int retval = is2ndOxygenSensorDisabledAt(0x3116);
            return retval;
        }
        
        public override int isChecksumDisabled()
        {
            int retval = isChecksumDisabledAt(8695);
            return retval;
        }
        
        public override int isOxygenSensorsDisabled()
        {
            int retval = isOxygenSensorsDisabledAt(12622);
            return retval;
        }


        public override int isCodeBitDisable(int code)
        {
            int retval=0;
            return retval;

        }

        /// <summary>
        /// Returns 0 for every input, the same value JdmPw0 returns for a code it does not know,
        /// and writes nothing.
        /// </summary>
        public override int codeBitDisable(int code, bool disable)
        {
            
            int retval=0;
            return retval;


        }
        /// <summary>
        /// Returns -1 for every code, the same value JdmPw0 gives for an unknown code.
        /// </summary>
        public override int isCodeBitDisabled(int code)
        {

            int retval=-1;
            return retval;


        }


	}
}
