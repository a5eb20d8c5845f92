/*
 * Patches a ROM image of one engine computer type. validate recognises it by a fixed header, and
 * the constructors register its RPM and stock locations. Each feature setter writes fixed bytes at
 * fixed offsets through the VT0Ecu helpers (setByte, setArray and the ...At methods). It writes
 * one byte sequence for true and a restore sequence for false. The matching is...Disabled getter
 * passes only the first offset that setter touches. Per-code control covers seven codes, each with
 * its own three-byte site.
 */
namespace RomRep
{
	//the CEL codes JdmPw0 can disable one by one
	public class Codeconst
	{
		/// <summary>
		/// These code numbers are the switch keys below; each one maps to its own ROM offset in
		/// codeBitDisable and isCodeBitDisabled.
		/// </summary>
		public const int IAFSUNKNOWN = 5;
		public const int TDC = 10;
		public const int VSENSOR = 14;
		public const int IACSENSOR = 17;
		public const int RADSENSOR = 20;
		public const int EGR = 21;
		public const int CKXSENSOR = 22;
	}

	public class JdmPw0 : RomRep.VT0Ecu
	{
		public JdmPw0()
		{
		}

		/// <summary>
		/// Chains through the protected constructor with the "JDM PW0" label, then registers the
		/// stock location. A subclass that uses the protected constructor gets the CEL vector and
		/// RPM setup, but not this setupStock call.
		/// </summary>
		public JdmPw0(byte[] rom, int size) : this(rom, size, "JDM PW0")
		{
			setupStock(20, 0x5010);
		}

		protected JdmPw0(byte[] rom, int size, string type) : base(rom, size, type)
		{
			celvecloc = 12222;
			setupRpm(0x5060, 0x5062, 0x5064, 4);
		}

		/// <summary>
		/// Compares the ten leading bytes of h at position 0 with this type's signature. Being
		/// static, it works on raw bytes without an instance.
		/// </summary>
		public static bool validate(byte[] h)
		{
			return isHeader(h, 0, new int[] { 0x4c, 0x00, 0x6a, 0x0f, 0x6a, 0x0f, 0x6a, 0x0f, 0x21, 0x10 });
		}

        public override void disableChecksum(bool disable)
        {
            disableChecksumAt(8370,disable);
        }
        public override void disableOxygenSensors(bool disable)
        {
            disableOxygenSensorsAt(12146,disable);
        }
        public override void disable2ndOxygenSensor(bool disable)
        {
            disable2ndOxygenSensorAt(12090,disable);
        }
        /// <summary>
        /// The rpm and speed setters and getters all pass 13051, the start of the block that
        /// enableLaunch writes, so both values are located relative to that one offset.
        /// </summary>
        public override void setLaunchRpm(int val)
        {
            setLaunchRpmAt(13051,val);
        }
        public override void setLaunchSpeed(int val)
        {
            setLaunchSpeedAt(13051,val);
        }
        /// <summary>
        /// Enabling writes three bytes at 3172 and a 21-byte block at 13051 to 13071. Disabling
        /// writes different bytes at 3172 and fills the same 21 bytes with 0xff, so both branches
        /// cover exactly the same range.
        /// </summary>
        public override void enableLaunch(bool enable)
        {
            int offset = 3172;
            if(enable)
            {
                setByte(offset ,0x32);
                setByte(offset+1 ,0xfb);
                setByte(offset+2 ,0x32);
                // Reassigned after the three bytes at 3172, so the block below is addressed from
                // 13051.
                offset = 13051;
                setByte(offset , 0xc5);
                setByte(offset+1 ,0xcb);
                setByte(offset+2 ,0xc0);
                setByte(offset+3 , 0x0a);
                setByte(offset+4 ,0xc8);
                setByte(offset+5 ,0x0b);
                setByte(offset+6 ,0x67);
                setByte(offset+7 ,0x31);
                setByte(offset+8 ,0x02);
                setByte(offset+9 ,0xc5);
                setByte(offset+10 ,0xfe);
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
                // offset still holds 3172 here, because this branch never reassigns it.
                setByte(offset ,0xc5);
                setByte(offset+1 ,0x24);
                setByte(offset+2 ,0x2c);
                int end =13051;
                // 0x15 is 21, matching offset+0 through offset+20 in the enable branch.
                for(int i=end;i<(end+0x15);i++)
                {
                    setByte(i,0xff);
                }
            }


        }
        /// <summary>
        /// Two two-byte sites, 3138 and 3148, change together; isSpeedLimiterDisabled inspects only
        /// 3138.
        /// </summary>
        public override void disableSpeedLimiter(bool disable)
        {
            int offset = 3138;

            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                offset = 3148;
                setByte(offset,0x02);
                setByte(offset+1,0x00);
            }else
            {
                setByte(offset,0xCF);
                setByte(offset+1,0x03);
                offset = 3148;
                setByte(offset,0xF1);
                setByte(offset+1,0x03);
            }

        }
        /// <summary>
        /// Three bytes at 2892 to 2894, directly after the temp check's pair at 2890 to 2891, so
        /// the two patches sit side by side without overlapping.
        /// </summary>
        public override void disableVssCheck(bool disable)
        {
            int offset = 2892;
            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                setByte(offset+2,0x00);
            }else
            {
                setByte(offset,0xDB);
                setByte(offset+1,0x29);
                setByte(offset+2,0x06);
            }
        }
        public override void disableTempCheck(bool disable)
        {
            int offset = 2890;
            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
            }else
            {
                setByte(offset,0xCD);
                setByte(offset+1,0x09);
            }
        }
        /// <summary>
        /// Patches three sites: two bytes at 2003, two at 2884 and three at 8865. 8865 is also the
        /// CKXSENSOR site in codeBitDisable, and the restore bytes here equal that code's stock
        /// pattern. So this method also changes what isCodeBitDisabled(CKXSENSOR) reports.
        /// </summary>
        public override void disablePsCheck(bool disable)
        {
            int offset = 2003;
            if(disable)
            {
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                offset = 2884;
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                offset = 8865;
                setByte(offset,0x00);
                setByte(offset+1,0x00);
                setByte(offset+2,0x00);
            }else
            {
                // offset still holds 2003 here, as set at the top.
                setByte(offset,0xCA);
                setByte(offset+1,0x13);
                offset = 2884;
                setByte(offset,0xCA);
                setByte(offset+1,0x0F);
                offset = 8865;
                setByte(offset,0xC4);
                setByte(offset+1,0x2D);
                setByte(offset+2,0x3F);

            }
        }
        public override void disableCelCheck(bool disable)
        {
            int offset = 2870;
            disableCelCheckAt(offset, disable);
        }

        /// <summary>
        /// Reads 2037, the first of the three offsets that disableKnockSensor passes.
        /// </summary>
        public override int isKnockSensorDisabled()
        {
            int retval = isKnockSensorDisabledAt(2037);
            return retval;
        }
        public override void disableKnockSensor(bool disable)
        {
            disableKnockSensorAt(2037, 2593, 4262, disable);
        }

        public override void disableCodes(bool disable)
        {
            disableCodesAt( 12362, disable);

        }
		public override int getLaunchRpm()
        {
            int retval = getLaunchRpmAt(13051);
            return retval;
        }
        public override int getLaunchSpeed()
        {
            int retval = getLaunchSpeedAt(13051);
            return retval;
        }
        public override int isSpeedLimiterDisabled()
        {
            int retval = isSpeedLimiterDisabledAt(3138);
            return retval;
        }
      
        public override int isVssCheckDisabled()
        {
            int retval = isVssCheckDisabledAt(2892);
            return retval;
        }
        
        public override int isTempCheckDisabled()
        {
            int retval = isTempCheckDisabledAt(2890);
            return retval;
        }
        
        public override int isCelCheckDisabled()
        {
            int retval = isCelCheckDisabledAt(2870);
            return retval;
        }
        
        public override int isPsCheckDisabled()
        {
            int retval = isPsCheckDisabledAt(2003);
            return retval;
        }
        public override int isLaunchDisabled()
        {
            int retval = isLaunchDisabledAt(13051);
            return retval;
        }

        /// <summary>
        /// Reads the same offset, 12362, that disableCodes writes through.
        /// </summary>
        public override int isCodesDisabled()
        {
            int retval = isCodesDisabledAt(12362);
            return retval;
        }
       
        public override int is2ndOxygenSensorDisabled()
        {
            int retval = is2ndOxygenSensorDisabledAt(12090);
            return retval;
        }
        
        public override int isChecksumDisabled()
        {
            int retval = isChecksumDisabledAt(8370);
            return retval;
        }
        
        public override int isOxygenSensorsDisabled()
        {
            int status = isOxygenSensorsDisabledAt(12146);
            int retval = status;
            return retval;
        }

        
        
        /// <summary>
        /// Returns 1 for the seven codes above and 0 for anything else. It says only whether a code
        /// is supported, not its current state.
        /// </summary>
        public override int isCodeBitDisable(int code)
        {
            int retval=0;
			switch(code)
			{
				case Codeconst.IAFSUNKNOWN:
				case Codeconst.TDC:
				case Codeconst.VSENSOR:
				case Codeconst.IACSENSOR:
				case Codeconst.RADSENSOR:
				case Codeconst.EGR:
				case Codeconst.CKXSENSOR:
					retval=1;
					break;
				default:
					retval=0;
					break;

			}
            return retval;
        }

        /// <summary>
        /// Picks a three-byte site for the code. It writes either that code's stock pattern
        /// (disable false) or three zero bytes (disable true) with setArray. It returns 1 when it
        /// writes and 0 for an unknown code.
        /// </summary>
        public override int codeBitDisable(int code, bool disable)
        {
            byte[] pattern = new byte[3];
			// codepatterns are stored in bytes (each byte has meaning)
            int offset;
            int retval=0;
            if(!disable)
            {
            	switch(code)
            	{
            	    case Codeconst.IAFSUNKNOWN:
            	        offset = 8763;
            	        pattern[0] = 0xc4;
            	        pattern[1] = 0x2c;
            	        pattern[2] = 0x3b;
            	        break;
            	    case Codeconst.TDC:
            	        offset = 8923;
            	        pattern[0] = 0xc4;
            	        pattern[1] = 0x2c;
            	        pattern[2] = 0x3f;
            	        break;
            	    case Codeconst.VSENSOR:
            	        offset = 10771;
            	        pattern[0] = 0xc4;
            	        pattern[1] = 0x2d;
            	        pattern[2] = 0x38;
            	        break;
            	    case Codeconst.IACSENSOR:
            	        offset = 8795;
            	        pattern[0] = 0xc4;
            	        pattern[1] = 0x2d;
            	        pattern[2] = 0x3a;
            	        break;
            	    case Codeconst.RADSENSOR:
            	        offset = 6761;
            	        pattern[0] = 0xc4;
            	        pattern[1] = 0x2d;
            	        pattern[2] = 0x3b;
            	        break;
            	    case Codeconst.EGR:
            	        offset = 8840;
            	        pattern[0] = 0xc4;
            	        pattern[1] = 0x2d;
            	        pattern[2] = 0x3e;
            	        break;
            	    case Codeconst.CKXSENSOR:
            	        offset = 8865;
            	        pattern[0] = 0xc4;
            	        pattern[1] = 0x2d;
            	        pattern[2] = 0x3f;
            	        break;
            	    default:
            	        offset = 0;
            	        retval = 0;//no match so dont set.
            	        break;
            	}


            }else
            {
                // Every code shares the zero pattern, so this branch only has to choose the
                // offset.
                pattern[2] = 0x00;
                pattern[1] = 0x00;
                pattern[0] = 0x00;
                switch(code)
                {
                    case Codeconst.IAFSUNKNOWN:
                        offset = 8763;
                        break;
                    case Codeconst.TDC:
                        offset = 8923;
                        break;
                    case Codeconst.VSENSOR:
                        offset = 10771;
                        break;
                    case Codeconst.IACSENSOR:
                        offset = 8795;
                        break;
                    case Codeconst.RADSENSOR:
                        offset = 6761;
                        break;
                    case Codeconst.EGR:
                        offset = 8840;
                        break;
                    case Codeconst.CKXSENSOR:
                        offset = 8865;
                        break;
                    default:
                        offset = 0;
                        retval=0; // no match so don't set.
                        break;
                }
                
            }
            
            // Offset 0 marks an unknown code, so nothing is written and retval stays 0. Example:
            // codeBitDisable(21, true) zeroes 8840 to 8842 and returns 1.
            if(offset!=0)
            {
                setArray(pattern,offset,3);
                retval=1;
            }
            return retval;
        }

        /// <summary>
        /// Reads only the first byte of the code's site, because every stock pattern begins with
        /// 0xc4. 0xc4 gives 0. Anything else, such as the 0x00 written on disable, gives 1. An
        /// unknown code gives -1. Example: after codeBitDisable(21, true), thefile[8840] is 0x00,
        /// so the result is 1.
        /// </summary>
        public override int isCodeBitDisabled(int code)
        {
            int offset , retval;
            int match = 0xc4;
            switch(code)
            {
                case Codeconst.IAFSUNKNOWN:
                    offset = 8763;
                    break;
                case Codeconst.TDC:
                    offset = 8923;
                    break;
                case Codeconst.VSENSOR:
                    offset = 10771;
                    break;
                case Codeconst.IACSENSOR:
                    offset = 8795;
                    break;
                case Codeconst.RADSENSOR:
                    offset = 6761;
                    break;
                case Codeconst.EGR:
                    offset = 8840;
                    break;
                case Codeconst.CKXSENSOR:
                    offset = 8865;
                    break;
                default:
                    offset = 0;
                    break;
            }
            if(offset==0)
                retval=-1;
            else
                if(this.thefile[offset]== match)
                retval=0;
                else
                retval=1;
            return retval;


        }

	}
}
