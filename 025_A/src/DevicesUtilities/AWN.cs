/*
 * Names integer codes for a phone protocol (PIN and backup-password results, battery, network, PIN
 * operations, call control and result statuses) and offers static helpers that read and write
 * 4-bit and 8-bit fields of an int. Small codes kept in a low nibble can share an int with flag
 * values of 16 and up, and the helpers split them apart again. Every setter ORs into the value
 * passed by ref and never clears a bit, so a field must be zero before it is set.
 */
namespace DevicesUtilities
{
	class AWN
	{
		/// <summary>
		/// These six results are plain numbers, not bits (3 is 1 | 2), so test them with ==, not
		/// with &amp;.
		/// </summary>
		public const int PIN_INVALID=1;
		public const int BACKUPPASSWORD_INVALID=2;
		public const int PIN_OFF=3;
		public const int PIN_ON=4;
		public const int BACKUPPASSWORD_ON=5;
		public const int BACKUPPASSWORD_OFF=6;

		//battery mask
		public const int PROTOCOLPHONE_BATTERY_MASK_LEVEL=1;
		public const int PROTOCOLPHONE_BATTERY_MASK_CHARGE=2;

		//battery charge mask
		public const int PROTOCOLPHONE_BATTERY_CHARGE_MASK_SMOOTHED=1;
		/// <summary>
		/// From SMOOTHED up, the charge values are separate bits (1, 2, 16, 32, 64), so several can
		/// be ORed into one value and tested with &amp;.
		/// </summary>
		public const int PROTOCOLPHONE_BATTERY_CHARGE_MASK_MIN=2;
		public const int PROTOCOLPHONE_BATTERY_CHARGE_MASK_CHARGING=16;
		public const int PROTOCOLPHONE_BATTERY_CHARGE_MASK_CHARGE_CONNECTED=32;
		public const int PROTOCOLPHONE_BATTERY_CHARGE_MASK_BATTERY_CONNECTED=64;

		//battery info mask
		public const int PROTOCOLPHONE_BATTERY_INFO_MASK_TYPE=1;
		public const int PROTOCOLPHONE_BATTERY_INFO_MASK_ALL=3;

		//battery type
		public const int PROTOCOLPHONE_BATTERY_TYPE_CR2=1;
		/// <summary>
		/// Types run from 1 to 6 in the low nibble, and BATTERYBREAKDOWN is 16, above that nibble.
		/// LD2040 with breakdown is therefore 2 | 16 = 18, and GetLowNibble(18) gives back 2.
		/// </summary>
		public const int PROTOCOLPHONE_BATTERY_TYPE_LD2040=2;
		public const int PROTOCOLPHONE_BATTERY_TYPE_CR2032=3;
		public const int PROTOCOLPHONE_BATTERY_TYPE_LD6100=4;
		public const int PROTOCOLPHONE_BATTERY_TYPE_LD7100=5;
		public const int PROTOCOLPHONE_BATTERY_TYPE_BP5X=6;
		public const int PROTOCOLPHONE_BATTERY_TYPE_MASK_BATTERYBREAKDOWN=16;

		//net operator acquire method
		public const int PROTOCOLPHONE_NET_OPERATOR_ACQUIRE_METHOD_MANUAL=1;
		public const int PROTOCOLPHONE_NET_OPERATOR_ACQUIRE_METHOD_CONTINUOUS=2;

		//net registration status
		public const int PROTOCOLPHONE_NET_REGISTRATION_STATUS_ROAMING=2;
		public const int PROTOCOLPHONE_NET_REGISTRATION_STATUS_BUSY=4;
		public const int PROTOCOLPHONE_NET_REGISTRATION_STATUS_DENIED=5;
		public const int PROTOCOLPHONE_NET_REGISTRATION_STATUS_SEARCHING=6;
		public const int PROTOCOLPHONE_NET_REGISTRATION_STATUS_AMPSONLY=7;
		public const int PROTOCOLPHONE_NET_REGISTRATION_STATUS_HOMEFORCED=9;
		public const int PROTOCOLPHONE_NET_REGISTRATION_STATUS_NOSIM=12;

		//net mode
		public const int PROTOCOLPHONE_NET_MODE_GPRS=1;
		public const int PROTOCOLPHONE_NET_MODE_EDGE=2;

		//pin state
		public const int PROTOCOLPHONE_PIN_STATE_OK=1;
		public const int PROTOCOLPHONE_PIN_STATE_WANTED=2;
		public const int PROTOCOLPHONE_PIN_STATE_WANTED2=3;
		public const int PROTOCOLPHONE_PIN_STATE_PUK=4;
		public const int PROTOCOLPHONE_PIN_STATE_PUK2=5;
		public const int PROTOCOLPHONE_PIN_STATE_BLOCKED=6;
		public const int PROTOCOLPHONE_PIN_STATE_BLOCKED2=7;

		// Call state
		public const int PROTOCOLPHONE_CC_CALLSTATE_HOLD=1;
		public const int PROTOCOLPHONE_CC_CALLSTATE_ACTIVE=2;
		public const int PROTOCOLPHONE_CC_CALLSTATE_IDLE=3;
		public const int PROTOCOLPHONE_CC_CALLSTATE_RINGING=4;
		/// <summary>
		/// MULTIPARTY is 16, above the low nibble where states 1 to 4 sit, so ACTIVE in a
		/// multiparty call is 2 | 16 = 18 and GetLowNibble(18) gives 2.
		/// </summary>
		public const int PROTOCOLPHONE_CC_CALLSTATE_MASK_MULTIPARTY=16;

		// Call Direction
		public const int PROTOCOLPHONE_CC_DIRECTION_UNKNOWN=0;
		public const int PROTOCOLPHONE_CC_DIRECTION_MOBILEORIGINATED=1;
		public const int PROTOCOLPHONE_CC_DIRECTION_MOBILETERMINATED=2;
		public const int PROTOCOLPHONE_CC_DIRECTION_MOBILECONFERENCE=3;
		public const int PROTOCOLPHONE_CC_DIRECTION_CSCALL=4;

		// Call type
		public const int PROTOCOLPHONE_CC_CALLTYPE_VOICE=1;
		public const int PROTOCOLPHONE_CC_CALLTYPE_FAX=2;
		public const int PROTOCOLPHONE_CC_CALLTYPE_DATA=3;

		//pin mask
		public const int PROTOCOLPHONE_PIN_MASK_VALIDATESTATUS=1;
		public const int PROTOCOLPHONE_PIN_MASK_VALIDATE=2;

		//pin operation
		public const int PROTOCOLPHONE_PIN_OPERATION_QUERY=1;
		public const int PROTOCOLPHONE_PIN_OPERATION_ENABLE=2;
		public const int PROTOCOLPHONE_PIN_OPERATION_DISABLE=3;

		//pin code
		public const int PROTOCOLPHONE_PIN_CODE_PIN1=1;
		public const int PROTOCOLPHONE_PIN_CODE_PIN2=2;
		public const int PROTOCOLPHONE_PIN_CODE_PIN3=3;
		public const int PROTOCOLPHONE_PIN_CODE_PUK1=4;
		public const int PROTOCOLPHONE_PIN_CODE_PUK2=5;
		public const int PROTOCOLPHONE_PIN_CODE_PUK3=6;
		public const int PROTOCOLPHONE_PIN_CODE_DEPERSONALIZATION=7;
		public const int PROTOCOLPHONE_PIN_CODE_BACKUPPW=8;
		public const int PROTOCOLPHONE_PIN_CODE_BACKUPUNSIGNEDPW=9;
		public const int PROTOCOLPHONE_PIN_CODE_PUK1REQ=10;

		public const int PROTOCOLPHONE_PIN_CODE_BARRINGPASSWORD=11;
		public const int PROTOCOLPHONE_PIN_CODE_PERSONALIZATION_NETWORK=12;
		public const int PROTOCOLPHONE_PIN_CODE_PERSONALIZATION_NETWORK_SUBSET=13;
		public const int PROTOCOLPHONE_PIN_CODE_PERSONALIZATION_SERVICE_PROVIDE=14;

		public const int PROTOCOLPHONE_PIN_CODE_PERSONALIZATION_CORPORATE=15;
		public const int PROTOCOLPHONE_PIN_CODE_PERSONALIZATION=19;
		public const int PROTOCOLPHONE_PIN_CODE_DEPERSONALIZATION_OK=20;

		// result code constants
		//Error codeset
		public const int ProtocolStatus_ERROR=32;
		/// <summary>
		/// Status codes are grouped by hex value: 0x20–0x25, 0x30, 0x40–0x42, 0x50–0x52, 0x60–0x62,
		/// then 0x70–0x72. GetHighNibble therefore gives the group, e.g. BUSY (48) gives 0x30.
		/// </summary>
		public const int ProtocolStatus_ERROR_EXTENDED=33;
		public const int ProtocolStatus_COMPLETE=34;
		public const int ProtocolStatus_NO_DIALTONE=35;
		public const int ProtocolStatus_DELAYED=36;
		public const int ProtocolStatus_BLACKLISTED=37;
		public const int ProtocolStatus_BUSY=48;
		public const int ProtocolStatus_NO_ANSWER=64;
		public const int ProtocolStatus_NO_RESULT=65;
		public const int ProtocolStatus_NO_RESPONSE=66;

		public const int ProtocolStatus_NO_SERVICE=80;
		public const int ProtocolStatus_TIMEOUT=81;
		public const int ProtocolStatus_SERVICE_UNAVAILABLE=82;

		public const int ProtocolStatus_NOT_FOUND=96;
		public const int ProtocolStatus_HANG_UP=97;
		public const int ProtocolStatus_COMMAND_CANCELED=98;

		//SMS notification codeset
		public const int ProtocolStatus_SMS_TO_MSG=112;
		public const int ProtocolStatus_SMS_TO_SIM=113;
		public const int ProtocolStatus_SMS_TO_SIM_FULL=114;

		//Missing codeset
		public const int ProtocolStatus_RC_SERIAL=256;
		/// <summary>
		/// From here on, codes are 0x100 or more. GetThirdNibble gives 1 for 256–304, 2 for 512–515
		/// and 3 for 768–772. Within the first block, GetHighNibble separates 0x100–0x105,
		/// 0x110–0x112, 0x120–0x121 and 0x130.
		/// </summary>
		public const int ProtocolStatus_RC_RESPONSE=257;
		public const int ProtocolStatus_RC_DRV_ENABLED=258;
		public const int ProtocolStatus_RC_SHELL_CONNECTED=259;

		//Sim discovery specific
		public const int ProtocolStatus_RC_SIM_PBK=260;
		public const int ProtocolStatus_RC_SIM_PBK_ERR=261;

		public const int ProtocolStatus_ERROR_CALL_IN_PROGRESS=272;
		public const int ProtocolStatus_ERROR_MT_IN_CALL=273;
		public const int ProtocolStatus_ERROR_NO_BATTCHARGE=274;

		public const int ProtocolStatus_DP_RESULT_DIAKL_OPERATIONS=288;
		public const int ProtocolStatus_DP_RESULT_RING_ANSWER=289;
		public const int ProtocolStatus_DP_RESULT_HANGUP_OPERATIONS=304;

		//advanced GSM indication codset
		public const int ProtocolStatus_ME_INIT_INTRESULT=512;
		public const int ProtocolStatus_ME_INFO_INTRESULT=513;
		public const int ProtocolStatus_ME_PDU_INTRESULT=514;
		public const int ProtocolStatus_ME_ERROR_INTRESULT=515;

		public const int ProtocolStatus_ME_CMT_INTRESULT=768;
		public const int ProtocolStatus_ME_CT_INFO_INTRESULT=769;
		public const int ProtocolStatus_ME_CT_HEADER_INTRESULT=770;
		public const int ProtocolStatus_SP_CTSMSINCOMING_INTRESULT=771;
		public const int ProtocolStatus_SP_SAT_NOTIFY_INTRESULT=772;

		/// <summary>
		/// Bits 0–3, unshifted: 0x1234 gives 4.
		/// </summary>
		public static int GetLowNibble(int value)
		{
			return value & 0x0F;
		}

		/// <summary>
		/// Keeps bits 4–7 in place without shifting, so 0x1234 gives 0x30, not 3; SetHighNibble
		/// takes its value in that same positioned form.
		/// </summary>
		public static int GetHighNibble(int value)
		{
			return value & 0xF0;
		}

		/// <summary>
		/// Shifts bits 8–11 down: 0x1234 gives 2.
		/// </summary>
		public static int GetThirdNibble(int value)
		{
			return (value & 0x0F00) >> 8;
		}

		/// <summary>
		/// Shifts bits 12–15 down: 0x1234 gives 1.
		/// </summary>
		public static int GetFourthNibble(int value)
		{
			return (value & 0xF000) >> 12;
		}

		/// <summary>
		/// Only adds bits: setting 0x3 and then 0x4 on the same field leaves 0x7, so clear the low
		/// nibble first to replace it.
		/// </summary>
		public static void SetLowNibble(ref int value, int nibble)
		{
			value = value | (nibble & 0x0F);
		}

		/// <summary>
		/// Masks with 0xF0 without shifting, so pass the nibble already in place: 0x30 sets bits 4
		/// and 5, while 3 adds nothing.
		/// </summary>
		public static void SetHighNibble(ref int value, int nibble)
		{
			value = value | (nibble & 0xF0);
		}

		/// <summary>
		/// Masks to 4 bits and shifts left by 8: nibble 2 on 0 gives 0x200.
		/// </summary>
		public static void SetThirdNibble(ref int value, int nibble)
		{
			value = value | ((nibble & 0x0F) << 8);
		}

		/// <summary>
		/// Masks to 4 bits and shifts left by 12: nibble 1 on 0x0234 gives 0x1234.
		/// </summary>
		public static void SetFourthNibble(ref int value, int nibble)
		{
			value = value | ((nibble & 0x0F) << 12);
		}

		/// <summary>
		/// 0x1234 gives 0x34.
		/// </summary>
		public static int GetLowByte(int value)
		{
			return value & 0xFF;
		}

		/// <summary>
		/// lowByte is not masked, so 0x134 also sets bit 8, beyond the low byte.
		/// </summary>
		public static void SetLowByte(ref int value, int lowByte)
		{
			value = value | lowByte;
		}

		/// <summary>
		/// Shifts right by 8 and then masks, so 0x1234 gives 0x12 and the sign bits of a negative
		/// value are dropped.
		/// </summary>
		public static int GetHighByte(int value)
		{
			return (value >> 8) & 0xFF;
		}

		/// <summary>
		/// highByte is shifted without masking, so a value above 0xFF reaches bit 16 and up.
		/// </summary>
		public static void SetHighByte(ref int value, int highByte)
		{
			value = value | (highByte << 8);
		}
	}
}
